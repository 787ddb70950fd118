using System;
using System.IO;
using System.Threading.Tasks;
using TELSALIA.Logic.TaskWrapper;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

namespace TaskWrapperExample
{
    /// <summary>
    /// Opens the engine, sets and reads a property, scans into memory, shows the memory size and
    /// the text of a result, and closes the engine.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Returns 1 if the engine does not start. The using block disposes the task on every
        /// return path.
        /// </summary>
        static async Task<int> Run()
        {
            using (var task = new ManagedTask())
            {
                var result = await task.Initialize(Path.GetTempPath(), DriverSetup.Scanner);
                Console.WriteLine("Initialize: " + result);
                if (!result.IsOK())
                {
                    return 1;
                }

                await task.SetPropertyValue("TE_Resolution", 300);
                var resolution = await task.GetPropertyValue<int>("TE_Resolution");
                Console.WriteLine("TE_Resolution: " + resolution.Value + " (" + resolution.Result + ")");

                var options = TransferOptions.Default;
                options.sourceOptions.scannerOptions.width = 2480;
                options.sourceOptions.scannerOptions.length = 3508;
                // The value read back is used, not the 300 that was written, so the scan uses what
                // the engine holds.
                options.sourceOptions.scannerOptions.xDpi = resolution.Value;
                options.memoryWriterOptions.cachePath = Path.Combine(Path.GetTempPath(), "TaskWrapperExample.dat");
                result = await task.Transfer(options);
                Console.WriteLine("Transfer: " + task.GetErrorText(result.Code).English);

                task.GetMemoryDataSize(out int width, out int length);
                Console.WriteLine("Memory: " + width + " x " + length);

                result = await task.CloseDocument(false);
                var texts = task.GetErrorText(result.Code);
                Console.WriteLine("CloseDocument: " + texts.English + " / " + texts.Localized);
            }

            Console.WriteLine("Closed.");
            return 0;
        }

        static int Main()
        {
            // Main is synchronous. A console app has no synchronization context, so blocking here
            // cannot deadlock the awaits in Run.
            return Run().GetAwaiter().GetResult();
        }
    }
}
