// Stand-in for the phone, run from a console: PhoneHost [--fresh] [start URI]. It launches the app (after
// wiping its isolated storage with --fresh), then reads commands from standard input, one a line, and
// prints the screen after each: screen; tap NAME-or-TEXT; type NAME TEXT; bar TEXT; link N-or-TEXT; back;
// answer ok|cancel; file PATH; wait; quit. Point the network at the content server with http_proxy.
using System;
using System.Linq;
using System.Text;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Phone phone = new Phone();
            if (args.Contains("--fresh"))
            {
                Phone.WipeStore();
            }
            phone.Launch(args.FirstOrDefault(a => a.StartsWith("/")));
            phone.Wait();
            Console.Write(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 2);
                string arg = words.Length > 1 ? words[1].Trim() : "";
                if (words[0] != "")
                {
                    Console.WriteLine("> " + line.Trim());
                }
                try
                {
                    switch (words[0])
                    {
                        case "": continue;
                        case "quit": return;
                        case "screen": break;
                        case "tap": phone.Tap(arg); break;
                        case "type":
                            string[] parts = arg.Split(' ', 2);
                            phone.Type(parts[0], parts.Length > 1 ? parts[1] : "");
                            break;
                        case "bar": phone.Bar(arg); break;
                        case "link": phone.Link(arg); break;
                        case "back": phone.Back(); break;
                        case "answer": phone.Answer(arg == "ok"); break;
                        case "file": phone.File(arg); break;
                        case "wait": phone.Wait(); break;
                        default: Console.WriteLine("unknown command: " + words[0]); continue;
                    }
                }
                catch (InvalidOperationException ex)
                {
                    Console.WriteLine(ex.Message);
                }
                Console.Write(phone.Screen());
            }
        }
    }
}
