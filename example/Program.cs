// A COM client's part: creates the bridge by its ProgId, logs in, makes a few calls and closes it.
// Arguments: host port user password.
using System;
using Microsoft.VisualBasic;
using Midas;
using AppServerBridge;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // CreateObject builds the bridge through COM from its ProgId, and the one object is
            // then cast to both interfaces, so the login below also covers the provider calls.
            object bridge = Interaction.CreateObject("KNmRpSRIBD.KNmRpSRI");
            var app = (IAppServerBridge)bridge;
            var provider = (IAppServer)bridge;

            // Server address first: the login and every later call go to this host and port, given
            // as strings from the command line.
            app.Set_Appserver(args[0], args[1]);
            object loginOut;
            string error;
            int login = app.ProgramLogin(new object[] { args[2], args[3] }, out loginOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            // A result of 1 means the login was refused, and the error text is already printed
            // above.
            if (login == 1)
                return 1;

            int errorCount;
            object ownerData = null;
            // The delta is applied before AS_GetRecords asks for the same provider name, so that
            // name exists when it is read.
            Console.WriteLine("AS_ApplyUpdates: " + provider.AS_ApplyUpdates("Empleados", "1;Ana;Contabilidad", 0, out errorCount, ref ownerData)
                              + " errores " + errorCount);
            Console.WriteLine("AS_GetProviderNames: " + provider.AS_GetProviderNames());
            int recsOut;
            // DBNull.Value stands for "no parameters", as in the tests.
            object parameters = DBNull.Value;
            Console.WriteLine("AS_GetRecords: " + provider.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData)
                              + " registros " + recsOut);
            object sqlOut;
            int sql = app.EjecutarSQL(new object[] { "SELECT 1" }, out sqlOut, out error);
            Console.WriteLine("EjecutarSQL: " + sql + " [" + string.Join(", ", (object[])sqlOut) + "]");
            Console.WriteLine("BuscarFechaServidor: " + app.BuscarFechaServidor());

            ((IDisposable)bridge).Dispose();
            return 0;
        }
    }
}
