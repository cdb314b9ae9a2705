// Stand-in for the application server that KBiCalif forwards to, which can't be had here: it hosts the
// contract IKBiCalifWCF over net.tcp, prints each call it gets and answers from what the call sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KBiCalifBD.ServiceReference;

namespace KBiCalifServer
{
    // Mono sends a FaultException's own message only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKBiCalifWCF
    {
        bool loggedIn;
        readonly List<string> providers = new List<string>();

        static void Main(string[] args)
        {
            ServiceHost host = Open(args.Length > 0 ? args[0] : "net.tcp://localhost:8523/KBiCalifWCF");
            Console.WriteLine("Listening; press Enter to stop.");
            Console.ReadLine();
            host.Close();
        }

        public static ServiceHost Open(string address)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKBiCalifWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }

        static string Text(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : string.Join(",", items.Select(Text));
        }

        void Called(string operation, params object[] received)
        {
            Console.WriteLine(operation + " " + string.Join(" | ", received.Select(Text)));
            if (!loggedIn)
                throw new FaultException(operation + ": the session has not logged in");
        }

        void Provider(string operation, string provider, params object[] received)
        {
            Called(operation, new object[] { provider }.Concat(received).ToArray());
            providers.Add(provider);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + Text(pDataIN));
            pDataOUT = null;
            pStError = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Text(pDataIN[0])))
            {
                pStError = "No user was given";
                return 1;
            }
            loggedIn = true;
            pDataOUT = pDataIN;
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Provider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Provider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return Text(new object[] { CommandText }.Concat(Params).ToArray());
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Provider("AS_DataRequest", ProviderName, Data);
            return Text(Data);
        }

        public object AS_GetProviderNames()
        {
            Called("AS_GetProviderNames");
            return Text(providers.Distinct().ToArray());
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Provider("AS_GetParams", ProviderName, OwnerData);
            return Text(OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Provider("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Text(Row);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Provider("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("AS_Execute: no CommandText");
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Called("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Called("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Called("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Called("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Called("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Called("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Called("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
