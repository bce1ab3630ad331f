// The start: a console program standing in for the engine's player. Commands come one a line on
// standard input; end of input quits.
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            Session session = new Session();
            Console.Write(session.Start());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(session.Execute(line));
            }
        }
    }
}
