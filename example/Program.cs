// Does the COM caller's part: creates KNmMboniBD.KNmMboni by its ProgId, as a COM client would.
// Usage: Example.exe HOST PORT USER PASSWORD [SQL]
// Errors (COMException from KNmMboni, or a refused connection from Set_Appserver) are printed.
using System;
using KNmMboniBD;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            KNmMboni servidor = (KNmMboni)Activator.CreateInstance(Type.GetType("KNmMboniBD.KNmMboni, KNmMboniBD"));
            try
            {
                servidor.Set_Appserver(args[0], args[1]);
                object datos;
                string error;
                int resultado = servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
                Console.WriteLine("ProgramLogin: " + resultado);
                if (resultado == 1)
                {
                    Console.WriteLine(error);
                    return 1;
                }
                Console.WriteLine("Data: " + string.Join(", ", (object[])datos));
                Console.WriteLine("Server date: " + servidor.BuscarFechaServidor());
                if (args.Length > 4)
                {
                    resultado = servidor.EjecutarSQL(new object[] { args[4] }, out datos, out error);
                    Console.WriteLine("EjecutarSQL: " + resultado + ", data: " + string.Join(", ", (object[])datos));
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            finally
            {
                servidor.Dispose();
            }
        }
    }
}
