namespace TelteRex.Export
{
	/// <summary>
	/// Defines the export format
	/// </summary>
	public enum ExportFormat
	{	
		/// <summary>
		/// Values follow declaration order: Excel=0, XML=1, CSV=2. Reordering the members changes
		/// these values.
		/// </summary>
		Excel,
		XML,
		CSV
	}
}
