/*
 * COM-visible interface, with a fixed interface GUID, declaring the operations KNmMboni exposes to
 * COM clients besides IAppServer: setting the server address, login, the generic call and the
 * remaining service operations.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmMboniBD
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("A02B7577-B17D-4F65-AB7C-C2F81ED25005")]

    public interface IKNmMboni
    {
        /// <summary>
        /// In KNmMboni this must run first, because it creates the channel every other member uses.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Returns 1 on login failure. A dropped connection is reported as 1 too, with the text in
        /// p_txtError.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
