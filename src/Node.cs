/*
 * Holds one source picked for export: its path, kind and relative name.
 */
namespace ThunderbirdWizardforMac
{
    public class Node
    {
        public string FullPath { get; set; }
        public string Type { get; set; }
        public string Tag { get; set; }
    }
}
