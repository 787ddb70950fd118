/*
 * Entry point. It opens a log in the temp folder, hands it to ConsoleOutput and records the raw
 * arguments. It checks that an output path was given and that the setup file exists, then runs
 * MakePackage and sets the exit code to 0 on success or -1 on failure.
 */
using System;
using System.IO;
using SupportPackage.DataTypes;
using SupportPackage.Helpers;

namespace SupportPackage
{
    class Program
    {
        static void Main(string[] args)
        {
            // GetTempPath ends with a separator, so plain concatenation gives a valid path;
            // CreateText overwrites an existing log.
            string logfile = System.IO.Path.GetTempPath() + "SupportPackage.log";
            System.IO.TextWriter log = System.IO.File.CreateText(logfile);
            ConsoleOutput.Setup(log);
            
            CommandLineArgumentsHelper.WriteArguments(args, log);
            CommandLineArguments cmdArguments = CommandLineArgumentsHelper.ParseArguments(args);

            // OutputFile is null only when fewer than two arguments were given; both early exits
            // close the log before returning.
            if (cmdArguments.OutputFile == null)
            {
                ConsoleOutput.Error("Invalid number of arguments.");
                log.WriteLine("Invalid number of arguments.");
                log.Close();
                return;
            }

            if (!File.Exists(cmdArguments.SetupFile))
            {
                ConsoleOutput.Error("Setup file doesn't exist.");
                log.WriteLine("Setup file doesn't exist.");
                log.Close();
                return;
            }
            if(cmdArguments.OutputFile != null)
				log.WriteLine("Output to " + cmdArguments.OutputFile);
			else
				log.WriteLine("No output file!!");
			if(!MakePackage.Run(cmdArguments)) 
            {
                log.WriteLine("MakePackage error");
                Environment.ExitCode = -1;
            }
            else
            {
                Environment.ExitCode = 0;
            }
            log.Close();
        }
    }
}
