namespace TelteRex
{
    // A project offered for export: its name (as AnalyzedProject.ProjectName) and whether it was chosen.
    public class Projects
    {
        public string PrjPath { get; set; }
        public bool IsChecked { get; set; }
    }
}
