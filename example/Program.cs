/*
 * Logs a KBiCalif in to the server named by the first two arguments, using the next two as user
 * and password, and stops unless the result is zero. After that it prints the server's date and
 * the result of Generic called with the remaining arguments.
 */
using System;
using System.Linq;
using KBiCalifBD;

// Does what a COM client does. Usage: Example.exe host:port service user password [items...]
class Program
{
    static void Main(string[] args)
    {
        using (KBiCalif bridge = new KBiCalif())
        {
            bridge.Set_Appserver(args[0], args[1]);
            object data;
            string error;
            int result = bridge.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + Text(data) + " " + error);
            if (result != 0)
                return;
            Console.WriteLine("BuscarFechaServidor: " + bridge.BuscarFechaServidor());
            // Passes the arguments from the fifth on, which is an empty array when only four are
            // given.
            result = bridge.Generic(args.Skip(4).ToArray<object>(), out data);
            Console.WriteLine("Generic: " + result + " " + Text(data));
        }
    }

    static string Text(object data)
    {
        // Joins an array result with commas; a single value goes through Convert.ToString instead,
        // which turns null into an empty string.
        object[] items = data as object[];
        return items == null ? Convert.ToString(data) : string.Join(", ", items);
    }
}
