/*
 * Bridges COM clients to a session-based WCF application service: each public method forwards its
 * arguments over the single channel held in com and maps failures to COMException. Callers first
 * call Set_Appserver to open the channel, then ProgramLogin. Both calls leave their inputs in
 * fields, so InicializaServer can open a new session and log in again. On a
 * CommunicationException, AS_ApplyUpdates, AS_GetRecords, AS_DataRequest, AS_GetProviderNames,
 * AS_GetParams, AS_RowRequest and EjecutarSQL reconnect and retry once. The other methods turn
 * failures into COMExceptions, except ProgramLogin, which returns 0 on communication or timeout
 * failures. Dispose ends the channel.
 */
using System; 
using Midas;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerBridge.ServiceReference;
using KactusDiscovery;

namespace AppServerBridge
{
    #region "COM"
    /// <summary>
    /// Registers the class for COM under this GUID and ProgId; AutoDual builds a dual class
    /// interface from the public members, so COM clients can bind to them early or late.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("4B8F7F62-B7A2-4424-BA4C-479F7C202145")]
    [ProgId("KNmRpSRIBD.KNmRpSRI")]
    [ComVisible(true)]

    public class ComAppServerBridge : IAppServerBridge, IAppServer, IDisposable
    {
        /// <summary>
        /// Fixed text telling the user that the inactivity time was exceeded and asking for a new
        /// login. It is appended to the exception type name when a call times out and, in the
        /// application methods, when the channel fails.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        // Conector
        private IAppServerService com;

        /// <summary>
        /// Login input, output and error text from the last ProgramLogin. InicializaServer replays
        /// g_data_in to open a fresh session after a channel failure, and that login overwrites the
        /// other two.
        /// </summary>
        object g_data_in; object g_data_out; string g_Txterror;
        /// <summary>
        /// Endpoint arguments from the last Set_Appserver, kept so InicializaServer can build the
        /// same channel again.
        /// </summary>
        string g_valueA; string g_valueB;


    #region "General"

        /// <summary>
        /// COM activation needs a public parameterless constructor. No channel exists until
        /// Set_Appserver runs, so a service call made before it fails on a null com and is reported
        /// as a COMException.
        /// </summary>
        public ComAppServerBridge()
        { }

        /// <summary>
        /// Rebuilds the session after a communication failure by reopening the channel with the
        /// saved endpoint arguments and replaying the saved login input. Only a login result of 1
        /// raises here; ProgramLogin turns its own communication or timeout failure into a result
        /// of 0, so the caller goes on to its retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Must be called before any service method; its arguments are kept so InicializaServer can
        /// reach the same endpoint again.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Aborts the channel it held before, often faulted, then replaces it.
            if (com != null)
                ((IClientChannel)com).Abort();
            // The contract requires sessions, so every new channel starts a new session; this is
            // why InicializaServer logs in again right after calling this.
            com = new ServiceWrapper<IAppServerService>(valueA, valueB).Channel;

        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }


        public void Dispose()
        {
            // We need to close the proxy, i.e. the connection to the service.
            // A faulted channel is aborted instead of closed.
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }


    #region "IAppServer Members"

        /// <summary>
        /// Sends a change delta to the server. A null result becomes DBNull.Value, which COM
        /// receives as a null variant. Service faults keep their own message; other failures get
        /// the exception type name in front.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object ret;

            try
            {
                ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null)
                    return DBNull.Value;
                else
                    return ret;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // ahead of the next one, or service-reported errors would trigger a reconnect and
                // resend the delta.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects, logs in again and resends once. A failure of this second call is not
                // caught here and reaches the caller as the WCF exception itself, not as a
                // COMException.
                InicializaServer();
                ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null)
                    return DBNull.Value;
                else
                    return ret;
            }
            catch (TimeoutException e)
            {
                // The server may already have applied the delta, so it is not sent again.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Reads records from a provider. The contract takes ref object[], so Params is normalised
        /// first: DBNull becomes "" and then [""], an existing array is passed as is, and any other
        /// single value v is wrapped as [v].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params,
                                   ref object OwnerData)
        {
            object ret;

            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";

            object[] p1;
            if (Params is object[] && !(Params is DBNull))
                p1 = (object[])Params;
            else
            {
                p1 = new Object[1];
                p1[0] = Params;
            }

            try
            {
                ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p1, ref OwnerData);
                // The caller's Params is reset to an empty string, so values the server writes
                // back into p1 are not returned through it.
                Params = "";
                return ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p1, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here is handled like a communication failure:
                // reconnect, log in again, retry once.
                InicializaServer();
                ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p1, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Any Data other than DBNull must be an object[]. The cast runs before the try, so a wrong
        /// type reaches the caller as an InvalidCastException. DBNull is sent as [""].
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p1;

            if (!(Data is DBNull))
                p1 = (object[])Data;
            else
            {
                p1 = new Object[1];
                p1[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, p1);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries once; timeouts are not retried here.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p1);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Uses the same reconnect-on-communication-failure handling, with no retry on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// OwnerData is passed by ref, so values the service returns in it reach the COM caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Row and RequestType go to the service as given; OwnerData is passed back and forth as in
        /// AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// The only AS_ method that never reconnects. A communication failure becomes a
        /// COMException carrying only its message, and the channel is left as it is.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

    #endregion "IAppServer Members"

    #endregion "General"

    #region "Aplicación"

        /// <summary>
        /// Saves p_data_in before the call so InicializaServer can replay it, even if the login
        /// fails. p_data_in must be an object[]; any other type raises an InvalidCastException,
        /// which is wrapped as a COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            int vlReturn;
            try
            {
                g_data_in = p_data_in;
                object[] pParOut;
                vlReturn = com.ProgramLogin((object[])p_data_in, out pParOut, out p_txtError);
                p_data_out = pParOut;
                return vlReturn;
            }

            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // On a communication or timeout failure nothing is thrown: p_data_out becomes the
                // boxed integer 0, p_txtError gets the exception message, and 0 is returned, which
                // InicializaServer does not raise on.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as [""]; any other input must be an object[], and the cast sits
        /// outside the try, so a wrong type is not wrapped. No reconnect is tried: communication
        /// failures and timeouts both report the inactivity Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p1;

            if (pDataIN is DBNull)
            {
                p1 = new Object[1];
                p1[0] = "";
            }
            else
                p1 = (object[])pDataIN;

            try
            {

                object[] pParOut;
                int result = com.Generic(p1, out pParOut);
                pDataOUT = pParOut;
                return result;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// From here on, the exception type name and the text are joined by two spaces.
        /// Communication failures and timeouts report the inactivity Message without reconnecting.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// pArrPrograma is cast inside the try, so a non-array input becomes a COMException; the
        /// service's output array comes back as pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                                              out object pDataOUT)
        {
            try
            {
                object[] pParOut;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pParOut);
                pDataOUT = pParOut;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Retries once after reconnecting, on both communication failures and timeouts, like
        /// AS_GetRecords. pPar is both the input and the out argument.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] pPar;
            int Resultado;

            try
            {
                pPar = (object[])pDataIN;
                Resultado = com.EjecutarSQL(pPar, out pPar, out pStError);
                pDataOUT = pPar;
                return Resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // pPar is cast again from pDataIN so the retry sends the original input, because
                // pPar is also the call's out target.
                pPar = (object[])pDataIN;
                Resultado = com.EjecutarSQL(pPar, out pPar, out pStError);
                pDataOUT = pPar;
                return Resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                pPar = (object[])pDataIN;
                Resultado = com.EjecutarSQL(pPar, out pPar, out pStError);
                pDataOUT = pPar;
                return Resultado;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion "Aplicación"

    }
    #endregion "COM"
}
