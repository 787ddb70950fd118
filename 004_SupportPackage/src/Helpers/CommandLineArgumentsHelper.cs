/*
 * Turns the raw argument array into CommandLineArguments by position: the setup file first, the
 * output file second, and switches after that. WriteArguments writes the raw array to a writer for
 * logging.
 */
using System;
using System.IO;
using System.Linq;
using SupportPackage.DataTypes;

namespace SupportPackage.Helpers
{
    public class CommandLineArgumentsHelper
    {
        public static void WriteArguments(string[] args, TextWriter writer)
        {
            writer.WriteLine("SupportPackage.exe");
            writer.WriteLine("Arguments:");
            for (int i = 0; i < args.Length; i++)
                writer.WriteLine(String.Format("[{0}] {1}", i, args[i]));
            writer.WriteLine("");
        }

        public static CommandLineArguments ParseArguments(string[] args)
        {
            var arguments = new CommandLineArguments();

            for (int i = 0; i < args.Length; i++)
            {
                // Only the setup path has its environment variables expanded here; the output path
                // is expanded later, in CreatePackage, after it is copied into ZipFile.
                if (i == 0) // first argument is always setup file
                    arguments.SetupFile = Environment.ExpandEnvironmentVariables(args[0]);
                else if (i == 1) // second argument is always output file
                    arguments.OutputFile = args[1];
                else
                    ParseArgument(ref arguments, args[i]);
            }

            // With fewer than two arguments, OutputFile stays null, and Main reports that as an
            // argument-count error.
            return arguments;
        }

        static void ParseArgument(ref CommandLineArguments cmdArguments, string argument)
        {
            if (String.IsNullOrWhiteSpace(argument))
                return;

            char first = argument.First();
            if (first != '-' && first != '/')
                return;

            // The leading dash or slash is dropped and the rest is lowercased, so -S, /s and
            // /Silent all set Silent; unknown switches are ignored.
            switch (argument.Substring(1, argument.Length - 1).ToLower())
            {
                case "s":
                case "silent":                    
                    cmdArguments.Silent = true;
                    break;
                default:
                    break;
            }
        }
    }
}
