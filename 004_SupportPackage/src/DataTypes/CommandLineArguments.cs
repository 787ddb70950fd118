/*
 * Options parsed from the command line: the setup file path, the output path and the silent flag.
 */
namespace SupportPackage.DataTypes
{
    public struct CommandLineArguments
    {
        public string OutputFile { get; set; }
        public string SetupFile { get; set; }
        public bool Silent { get; set; }
    }
}
