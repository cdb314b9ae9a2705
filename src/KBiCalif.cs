/*
 * Adapts a COM client to a session-based WCF service. Every IKBiCalif and Midas.IAppServer member
 * reshapes its Object arguments into the object[] forms the service contract expects, calls the
 * channel, and maps failures into COMException. Set_Appserver records the two connection values
 * and ProgramLogin records its input, so that InicializaServer can rebuild the channel and log in
 * again after a communication or timeout failure. Only some members recover that way; the others
 * report such failures with an inactivity text. The recovery path depends on state left by both
 * Set_Appserver and ProgramLogin, so both are expected to run before the data members.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KBiCalifBD.ServiceReference;

namespace KBiCalifBD
{
    /// <summary>
    /// COM-visible bridge that forwards each call to the WCF channel in appServer and turns
    /// service errors into COMException. Set_Appserver must be called before any other member,
    /// since appServer starts null.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("E2EB364B-781F-415F-AED1-0504F3BACF13")]
    [System.Runtime.InteropServices.ProgId("KBiCalifBD.KBiCalif")]
    public class KBiCalif : IKBiCalif, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Client channel for the current session. Each Set_Appserver call replaces it and Dispose
        /// closes it, but Dispose does not reset the field to null.
        /// </summary>
        IKBiCalifWCF appServer = null;

        // Variable para tiempo de inactividad.
        string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input, kept so InicializaServer can replay it; g_data_out and g_Txterror
        /// receive the outputs of that replayed login.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Connection arguments from the last Set_Appserver call, passed unchanged to
        /// ServiceWrapper again when the channel is rebuilt.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        public KBiCalif()
        {

        }

        /// <summary>
        /// Rebuilds the channel from the last Set_Appserver values and replays the last
        /// ProgramLogin input. It throws when the login returns 1 or fails on communication or
        /// timeout, so the retried call never goes on without a session.
        /// </summary>
        private void InicializaServer()
        {
            // Set_Appserver disposes the current, possibly faulted, channel before opening a new
            // one, so no separate cleanup is needed here.
            Set_Appserver(g_valueA, g_valueB);
            // Relies on g_data_in from an earlier ProgramLogin call. Because the contract has
            // SessionMode.Required, a new channel starts a new session, so the login must be
            // repeated before the retried call.
            // A login that fails on communication or timeout returns 0 with data 0, so its data
            // tells it apart from a good login.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is int)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // The previous channel is released before appServer is replaced, so none is left open.
            Dispose();
            appServer = new ServiceWrapper<IKBiCalifWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Retries once after InicializaServer on both communication and timeout failures. The
        /// retried call runs inside the catch block, so an exception it throws leaves the method as
        /// is rather than becoming a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            try
            {
                object result = appServer.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);
                // A null result is returned as DBNull.Value, which COM interop passes as a VT_NULL
                // variant instead of an empty one.
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (FaultException fe)
            {
                // FaultException derives from CommunicationException, so its clause has to come
                // before the CommunicationException one. Service faults are passed on with their
                // message only and never trigger a reconnect.
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object result = appServer.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = appServer.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (Exception e)
            {
                // Any other exception becomes a COMException whose text is the exception's full
                // type name followed directly by its message, with no separator.
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            // A null CommandText is sent as an empty string.
            if (CommandText == null) CommandText = "";
            // Params is turned into the object[] the contract needs: an array goes through as it
            // is, and any other value becomes the single element. For example DBNull becomes ""
            // and then {""}, while 5 becomes {5}.
            if (Params is DBNull) Params = "";
            object[] tmp;
            if (Params is object[] && !(Params is DBNull))
                tmp = (object[])Params;
            else
            {
                tmp = new object[1];
                tmp[0] = Params;
            }
            try
            {
                object result = appServer.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref  tmp, ref  OwnerData);
                // Whatever the service writes back through the ref array is discarded; after a
                // successful call the COM caller sees Params as an empty string.
                Params = "";
                return result;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and logs in again, then repeats the call with the same tmp array; a
                // timeout takes the same path below.
                InicializaServer();
                object result = appServer.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref  tmp, ref  OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = appServer.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref  tmp, ref  OwnerData);
                Params = "";
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Unlike AS_ApplyUpdates and AS_GetRecords, only a communication failure triggers a
        /// reconnect and retry here; a timeout is reported as an inactivity error.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] tmp;
            // Any value that is not DBNull is cast straight to object[], and a null Data passes on
            // as a null array. The cast sits outside the try block, so a value of another type
            // reaches the caller as InvalidCastException, not COMException. DBNull is sent as
            // {""}.
            if (!(Data is DBNull))
                tmp = (object[])Data;
            else
            {
                tmp = new object[1];
                tmp[0] = "";
            }
            try
            {
                return appServer.AS_DataRequest(ProviderName, tmp);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return appServer.AS_DataRequest(ProviderName, tmp);
            }
            catch (TimeoutException te)
            {
                // The exception type name is joined to InactivityMessage with no separator.
                throw new COMException(te.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest, as do AS_GetParams and AS_RowRequest:
        /// reconnect and retry on a communication failure, inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return appServer.AS_GetProviderNames();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return appServer.AS_GetProviderNames();
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Devuelve un COM EXCEPTION
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by ref, so on success the caller receives whatever the
                // service writes back into it.
                return appServer.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return appServer.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded as given, without the DBNull or array conversions used by
                // AS_GetRecords and AS_DataRequest.
                return appServer.AS_RowRequest(ProviderName, Row, RequestType, ref  OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return appServer.AS_RowRequest(ProviderName, Row, RequestType, ref  OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// This member has no reconnect path. A communication failure is rethrown with its own
        /// message and a timeout with the inactivity text, so the session is not rebuilt here.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Params and OwnerData are forwarded by ref with no conversion, unlike
                // AS_GetRecords, which wraps Params into an array.
                appServer.AS_Execute(ProviderName, CommandText, ref  Params, ref  OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's result code unchanged, and InicializaServer treats 1 as a failed
        /// login. This member has no reconnect path of its own, and InicializaServer calls it
        /// during recovery.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast, so even input that fails the cast or the
                // call replaces the login that later recoveries replay.
                g_data_in = p_data_in;
                object[] tmpData = (object[])p_data_in;
                object[] tmpDataOUT;
                int entero = appServer.ProgramLogin(tmpData, out tmpDataOUT, out p_txtError);
                p_data_out = tmpDataOUT;
                return entero;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException tx)
            {
                p_data_out = 0;
                p_txtError = tx.Message;
                return 0;
            }
            catch (Exception e)
            {
                // Other exceptions, including InvalidCastException from input that is not an
                // array, carry only their message, without the type name the other members add.
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// Generic and the members after it, up to but not including EjecutarSQL, never reconnect:
        /// both communication and timeout failures become a COMException with the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] tmp;
            // DBNull is sent as {""}. Any other value is cast to object[] before the try block, so
            // a value of another type escapes as InvalidCastException rather than COMException.
            if (pDataIN is DBNull)
            {
                tmp = new object[1];
                tmp[0] = "";
            }
            else
                tmp = (object[])pDataIN;

            try
            {

                object[] tmpDataOUT;
                int entero = appServer.Generic(tmp, out tmpDataOUT);
                pDataOUT = tmpDataOUT;
                return entero;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return appServer.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ce)
            {
                // From this member on, the type name and the text are separated by two spaces,
                // giving for example "System.TimeoutException  " followed by InactivityMessage.
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + InactivityMessage);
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
                // Only the program code is sent and nothing comes back, so success shows only as
                // the absence of an exception.
                appServer.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast runs inside the try block, so an argument that is not an array surfaces
                // as a COMException whose text starts with System.InvalidCastException. The same
                // holds in GenerarRMT, AsignaEmpresa and EjecutarSQL.
                object[] tmp = (object[])pArrPrograma;
                object[] tmpDataOUT;
                appServer.BuscarPathProgramaArreglo(tmp, pStParams, pStTipUsua, pStCodUsua, out tmpDataOUT);
                // pDataOUT is assigned only after the service call returns; every failure path
                // throws instead of returning.
                pDataOUT = tmpDataOUT;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + InactivityMessage);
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
                object[] tmp = (object[])pDataIN;
                // Returns the service's integer result unchanged.
                return appServer.GenerarRMT(tmp);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + InactivityMessage);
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
                object[] tmp = (object[])pDataIN;
                appServer.AsignaEmpresa(tmp);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, this retries once after InicializaServer on both communication and
        /// timeout failures. pStError carries the service's error text, and the integer result is
        /// returned as it is.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] tmp = (object[])pDataIN;
                object[] DataOUT;
                int entero = appServer.EjecutarSQL(tmp, out DataOUT, out pStError);
                pDataOUT = DataOUT;
                return entero;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // If InicializaServer fails it throws a COMException from here. The retried call
                // below sits outside any handler, so its exceptions are not wrapped.
                InicializaServer();
                // pDataIN is cast again because tmp from the try block is out of scope in this
                // handler.
                object[] tmp = (object[])pDataIN;
                object[] DataOUT;
                int entero = appServer.EjecutarSQL(tmp, out DataOUT, out pStError);
                pDataOUT = DataOUT;
                return entero;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] tmp = (object[])pDataIN;
                object[] DataOUT;
                int entero = appServer.EjecutarSQL(tmp, out DataOUT, out pStError);
                pDataOUT = DataOUT;
                return entero;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// A faulted channel must be aborted, because Close on a faulted channel throws. Otherwise
        /// the channel is closed normally, and aborted when Close fails.
        /// </summary>
        public void Dispose()
        {
            // There is nothing to release before the first Set_Appserver call, while appServer is
            // still null.
            if (appServer != null)
            {
                // The cast holds because appServer comes from ServiceWrapper's Channel, which is
                // expected to implement IClientChannel.
                IClientChannel channel = (IClientChannel)appServer;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }
                try
                {
                    channel.Close();
                }
                catch (CommunicationException)
                {
                    // Abort drops the channel without the closing exchange, so local resources are
                    // released even when Close fails.
                    channel.Abort();
                }
                catch (TimeoutException)
                {
                    channel.Abort();
                }
            }

        }

    }
}
