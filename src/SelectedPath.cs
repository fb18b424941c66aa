/*
 * Declares a class with no members in the program's namespace.
 */
namespace ThunderbirdWizardforMac
{
    public class SelectedPath
    {
    }
}
