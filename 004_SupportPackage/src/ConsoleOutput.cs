/*
 * Helpers that print a line to standard output or standard error and, once Setup has supplied a
 * writer, also write the same text to that writer. Message and Warning put indent asterisks and a
 * space before the text when indent is positive. Warning prints in magenta with "Warning: ", and
 * Error prints in red to standard error with "ERROR: ". The writer is shared static state, so text
 * reaches it only after Setup has run.
 */
using System;

namespace SupportPackage
{
    public static class ConsoleOutput
    {
        static System.IO.TextWriter textWriter;

        public static void Setup(System.IO.TextWriter writer)
        {
            textWriter = writer;
        }
        
        public static void Message(string message, int indent)
        {
            string mymessage = message;
            if (indent>0)
            {
                // For example, indent 1 turns "Adding x..." into "* Adding x...".
                mymessage = new String('*',indent) + " " + mymessage;
            }
            Console.WriteLine(mymessage);
            if (textWriter != null)
            {
                textWriter.WriteLine(mymessage);
            }
        }
        
        public static void Warning(string message, int indent)
        {
            Console.ForegroundColor = ConsoleColor.Magenta;
            string mymessage = "Warning: " + message;
            if (indent>0)
            {
                mymessage = new String('*',indent) + " " + mymessage;
            }
            Console.WriteLine(mymessage);
            Console.ResetColor();
            if (textWriter != null)
            {
                textWriter.WriteLine(mymessage);
            }
        }

        public static void Error(string message)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            string mymessage = "ERROR: " + message;
            Console.Error.WriteLine(mymessage);
            Console.ResetColor();
            if (textWriter != null)
            {
                textWriter.WriteLine(mymessage);
            }
        }
    }
}
