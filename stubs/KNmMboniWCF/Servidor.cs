// Stand-in for the application server, which is not rebuilt here: it serves the contract of
// src/ServiceReference/IKNmMboniWCF.cs on localhost, one service instance per session, and
// computes every answer from what it receives. Start: KNmMboniWCF.exe PORT USER PASSWORD; then
// "drop" on standard input aborts every open session, "quit" or end of input stops it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmMboniBD.ServiceReference;

namespace KNmMboniWCF
{
    /// <summary>
    /// The host: public so tests can start it, drop its sessions and stop it in-process.
    /// </summary>
    public class Servidor : ServiceHost
    {
        internal readonly string Usuario;
        internal readonly string Clave;
        internal int Logins;
        private readonly List<IContextChannel> sesiones = new List<IContextChannel>();

        public Servidor(int puerto, string usuario, string clave) : base(typeof(Servicio))
        {
            Usuario = usuario;
            Clave = clave;
            AddServiceEndpoint(typeof(IKNmMboniWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KNmMboniWCF");
        }

        internal void Registrar(IContextChannel sesion)
        {
            lock (sesiones) sesiones.Add(sesion);
        }

        /// <summary>Aborts every open session; the listener goes on accepting new ones.</summary>
        public void Drop()
        {
            lock (sesiones)
            {
                foreach (IContextChannel sesion in sesiones) sesion.Abort();
                sesiones.Clear();
            }
        }

        public static void Main(string[] args)
        {
            Servidor servidor = new Servidor(int.Parse(args[0]), args[1], args[2]);
            servidor.Open();
            Console.WriteLine("KNmMboniWCF listening at " + servidor.Description.Endpoints[0].Address);
            string linea;
            while ((linea = Console.ReadLine()) != null && linea != "quit")
            {
                if (linea == "drop") servidor.Drop();
            }
            servidor.Abort();
        }
    }

    // Mono's dispatcher sends a thrown FaultException's reason only with exception details on.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servicio : IKNmMboniWCF
    {
        private readonly Servidor servidor = (Servidor)OperationContext.Current.Host;
        private readonly List<string> proveedores = new List<string>();
        private bool iniciada;

        public Servicio()
        {
            servidor.Registrar(OperationContext.Current.Channel);
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            if (arreglo != null) return "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
            return valor is string ? "'" + valor + "'" : Convert.ToString(valor);
        }

        /// <summary>Logs the call and refuses it when the session has not logged in.</summary>
        private void Entrada(string operacion, params object[] valores)
        {
            Console.WriteLine(operacion + " " + Texto(valores));
            if (!iniciada) throw new FaultException("Sesión no iniciada");
        }

        private void Proveedor(string operacion, string ProviderName, params object[] valores)
        {
            Entrada(operacion, new object[] { ProviderName }.Concat(valores).ToArray());
            if (!proveedores.Contains(ProviderName)) proveedores.Add(ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + Texto(pDataIN));
            if (pDataIN != null && pDataIN.Length == 2 && Equals(pDataIN[0], servidor.Usuario) && Equals(pDataIN[1], servidor.Clave))
            {
                iniciada = true;
                pDataOUT = new object[] { servidor.Usuario, Interlocked.Increment(ref servidor.Logins) };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave no válidos";
            return 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Proveedor("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            byte[] cambios = Delta as byte[];
            ErrorCount = cambios != null && cambios.Length > 0 ? 0 : 1;
            return ErrorCount == 0 ? null : "Delta is not a non-empty byte array";
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Proveedor("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return "Provider " + ProviderName + ", command " + Texto(CommandText) + ", params " + Texto(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Proveedor("AS_DataRequest", ProviderName, Data);
            return Texto(Data);
        }

        public object AS_GetProviderNames()
        {
            Entrada("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Proveedor("AS_GetParams", ProviderName, OwnerData);
            return "Params of " + ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Proveedor("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return "Provider " + ProviderName + ", row " + Texto(Row) + ", request type " + RequestType;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = "Executed " + ProviderName + ", command " + Texto(CommandText) + ", params " + Texto(Params);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Entrada("Generic", pDataIN);
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Entrada("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Entrada("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Entrada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + " " + pStParams + " " + pStTipUsua + " " + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Entrada("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Entrada("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Entrada("EjecutarSQL", pDataIN);
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0]))) throw new FaultException("Sentencia vacía");
            pDataOUT = new object[] { pDataIN[0], pDataIN.Length - 1 };
            pStError = "";
            return 0;
        }
    }
}
