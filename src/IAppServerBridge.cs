/*
 * Declares the COM-visible application methods of ComAppServerBridge. Arrays and outputs are typed
 * as object so COM variants can carry them; the bridge casts inputs to object[] before calling the
 * service.
 */
using System;
using System.Runtime.InteropServices;

namespace AppServerBridge
{
    [ComVisible(true)]
    [Guid("AFBDA5BE-8B4C-4F4F-9193-CD52EB5D71C4")]
    public interface IAppServerBridge
    {

        /// <summary>
        /// Must be called first, because it opens the channel every other method uses.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        #region "Aplicación"

        int ProgramLogin(
            object  p_data_in,
            out object p_data_out,
            out string p_txtError);

        int Generic(
            object  pDataIN,
            out object pDataOUT);
        

        //Generico
        DateTime BuscarFechaServidor();

        void ActualizarSalidas(
            string pStCodProg);

        void BuscarPathProgramaArreglo(
            object pArrPrograma,
            string pStParams,
            string pStTipUsua,
            string pStCodUsua,
            out object pDataOUT);

        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(
            object pDataIN,
            out object pDataOUT,
            out string pStError);

        #endregion "Aplicación"

    }
}
