/*
 * Declares members to run detection, read DesignSmellItem lists, including cyclic-dependency ones,
 * and clear state.
 */
using System.Collections.Generic;

namespace TelteRex.DesignSmellsNS
{
	public interface IDesignSmells
	{
		void Detect();
		List<DesignSmellItem> GetSmellList();
		void ClearAll();
		List<DesignSmellItem> GetAllCyclicDependencyList();
	}
}
