/*
 * Exposes the IKNmMboni and IAppServer members to COM clients and forwards each one to the
 * same-named operation of the WCF channel held in com. Along the way it turns DBNull and single
 * values into the object arrays the contract expects, and turns failures into COMException.
 * Set_Appserver must run first to create the channel, and ProgramLogin records its input so that
 * InicializaServer can rebuild the channel and log in again. AS_ApplyUpdates, AS_GetRecords and
 * EjecutarSQL use this to retry once after a CommunicationException or TimeoutException.
 * AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest retry only after a
 * CommunicationException, and the rest report the failure.
 */
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

using KactusDiscovery;

namespace KNmMboniBD
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.GuidAttribute("FC76D363-947B-40EF-BED9-592D3D3E8210")]
    [System.Runtime.InteropServices.ProgId("KNmMboniBD.KNmMboni")]

    public class KNmMboni : IKNmMboni, IAppServer, IDisposable
    {

        //variables para el timeout separadas
        private String MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Null until Set_Appserver runs, so a forwarding call made earlier fails with
        /// NullReferenceException, which the catch-all clauses turn into a COMException.
        /// </summary>
        private KNmMboniBD.ServiceReference.IKNmMboniWCF com;

        //Variables de Inicializacion
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// g_host, g_port and g_data_in hold what InicializaServer replays: the address last given
        /// to Set_Appserver and the input of the last ProgramLogin call.
        /// </summary>
        private string g_host;
        private string g_port;


        /// <summary>
        /// Rebuilds the channel from the stored address and repeats the stored login. ProgramLogin
        /// reports a dropped connection or a refused login by returning 1, and this turns that
        /// result into a COMException carrying g_Txterror, so in the retry paths the caller sees
        /// that text instead of the original error.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Creates no channel; Set_Appserver has to be called before any other member.
        /// </summary>
        public KNmMboni()
        {

        }

        /****************************Shell*******************************/
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The values are stored before the channel is created so that InicializaServer can
            // rebuild it after a drop. A channel from an earlier call, usually faulted by that drop,
            // is aborted before it is replaced.
            if (com != null) ((IClientChannel)com).Abort();
            // com is cast to IClientChannel here and in Dispose, so the object ServiceWrapper
            // yields must implement that interface.
            com = new ServiceWrapper<KNmMboniBD.ServiceReference.IKNmMboniWCF>(host, port).Channel;
           
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException is caught before CommunicationException because it derives from it;
            // in the reverse order, errors reported by the service would start a reconnect and a
            // retry instead of reaching the caller.
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is replaced with DBNull.Value, which COM interop hands to the
                // client as a Null variant rather than an empty one.
                if (obj == null)
                    return System.DBNull.Value;
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect and try once more. An exception from InicializaServer or from the
                // repeated call leaves the method directly, because the other catch clauses of the
                // same try do not handle exceptions raised inside a catch block.
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return System.DBNull.Value;
                return obj;
            }
            catch (TimeoutException)
            {
                // TimeoutException does not derive from CommunicationException, so it needs its
                // own clause to get the same retry.
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return System.DBNull.Value;
                return obj;
            }
            catch (Exception ex)
            {
                // Anything else is reported as its full type name followed directly by its
                // message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
           
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull) Params = "";

            object[] Parametros;
            // DBNull first becomes an empty string, and any value that is not an object array is
            // wrapped in a one-element array: DBNull yields [""], 5 yields [5], and an object
            // array is passed through unchanged.
            if (Params is object[])
           { Parametros = (object[])Params;}
            else
            { Parametros = new object[1]; Parametros[0] = Params;}

            try
            {
               object obj1;
               obj1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
               // Params is reset to an empty string after the call, so values the service writes
               // back into Parametros do not reach the caller; only the result, RecsOut and
               // OwnerData carry data back.
               Params = "";
               return obj1;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Parametros is resent as built above; obj1 is declared again because locals of
                // the try block are out of scope here.
                InicializaServer();
                object obj1;
                obj1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";
                return obj1;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object obj1;
                obj1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";
                return obj1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Params;

            // Only DBNull is replaced, by [""]. The cast runs before the try, so a Data value that
            // is neither DBNull nor an object array raises InvalidCastException to the caller
            // without the COMException wrapping below.
            if (!(Data is System.DBNull))
            {
                Params = (object[])Data;
            }
            else
            {
                Params = new object[1];
                Params[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Params);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Params);
            }
            catch (TimeoutException ex)
            {
                // Timeouts are not retried here; the message is the full type name joined to
                // MensajeInactividad with no space between them.
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            // Same single reconnect-and-retry as AS_DataRequest, and a timeout is reported instead
            // of retried; AS_GetParams and AS_RowRequest below follow the same pattern.
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No failure is retried here: a dropped connection is reported with its own
                // message, not MensajeInactividad.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so InicializaServer keeps it
                // even when this login fails.
                g_data_in = p_data_in;

                // A value that is not an object array raises InvalidCastException, which the last
                // clause turns into a COMException carrying only its message.
                object[] Params = (object[])p_data_in;
                object[] Params2;
                int out_valor = com.ProgramLogin(Params, out Params2, out p_txtError);
                p_data_out = Params2;
                return out_valor;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection loss and timeout come back through the return value, not an
                // exception: p_data_out becomes 0, p_txtError the exception message, and the
                // result is 1.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] Params;
            // DBNull is sent as [""]. Any other value must be an object array; otherwise the cast,
            // which runs before the try, raises InvalidCastException straight to the caller.
            if (pDataIN is System.DBNull)
            {
                Params = new object[1];
                Params[0] = "";
            }
            else
            {
                Params = (object[])pDataIN;
            }

            try
            {
                object[] Params2;
                int resultado = com.Generic(Params, out Params2);
                pDataOUT = Params2;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic does not reconnect; both a dropped connection and a timeout are reported
                // as the type name followed by MensajeInactividad.
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // This member and the ones below it separate the type name from the text with two
                // spaces.
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

	    /// <summary>
	    /// Forwards the code unchanged and maps failures as BuscarFechaServidor does, with no
	    /// retry.
	    /// </summary>
	    public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array pArrPrograma comes back as a
                // COMException naming InvalidCastException; pDataOUT receives the service's array
                // as returned.
                object[] arrPrograma = (object[])pArrPrograma;
                object[] Params2;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out Params2);
                pDataOUT = Params2;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Returns the service's integer unchanged; failures are mapped as in
                // BuscarFechaServidor.
                object[] Params = (object[])pDataIN;
                return com.GenerarRMT(Params);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same shape as GenerarRMT, with no result returned.
                object[] Params = (object[])pDataIN;
                com.AsignaEmpresa(Params);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public    int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
       {
           try
           {
               // pDataOUT and pStError are assigned only by a successful call; every failing path
               // either throws or retries.
               object[] Params = (object[])pDataIN;
               object[] Params2;
               int resultado = com.EjecutarSQL(Params, out Params2, out pStError);
               pDataOUT = Params2;
               return resultado;
           }
           catch (FaultException ex)
           {
               throw new COMException(ex.Message);
           }


           catch (CommunicationException)
           {
               // Reconnects and repeats the call once, with Params and Params2 declared again
               // because the try block's locals are not visible here; TimeoutException below takes
               // the same path.
               InicializaServer();

               object[] Params = (object[])pDataIN;
               object[] Params2;
               int resultado = com.EjecutarSQL(Params, out Params2, out pStError);
               pDataOUT = Params2;
               return resultado;
           }
           catch (TimeoutException)
           {

               InicializaServer();

               object[] Params = (object[])pDataIN;
               object[] Params2;
               int resultado = com.EjecutarSQL(Params, out Params2, out pStError);
               pDataOUT = Params2;
               return resultado;

           }
           catch (Exception ex)
           {
               throw new COMException(ex.GetType().FullName + "  " + ex.Message);
           }
       }
        /// <summary>
        /// Close is used only on a channel that is not faulted, since closing a faulted WCF channel
        /// throws; a faulted one is aborted. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
    }
}
