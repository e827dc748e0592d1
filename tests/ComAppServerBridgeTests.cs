using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace AppServerBridge.Tests
{
    // Each test gets its own stand-in host on a port of its own and a bridge connected to it.
    public class ComAppServerBridgeTests : IDisposable
    {
        static int nextPort = 18600;
        /// <summary>
        /// Field initializers run before the constructor, so the port is fixed before Start uses
        /// it; Interlocked keeps ports distinct even if instances are created on several threads,
        /// the first being 18601.
        /// </summary>
        readonly int port = Interlocked.Increment(ref nextPort);
        /// <summary>
        /// Not readonly: the dropped-connection test aborts and replaces the host, and Dispose must
        /// abort the latest one.
        /// </summary>
        ServiceHost host;
        readonly ComAppServerBridge bridge = new ComAppServerBridge();
        object dataOut;
        string error;

        public ComAppServerBridgeTests()
        {
            host = AppServer.Program.Start(port);
            bridge.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            host.Abort();
        }

        void LogIn()
        {
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersAnswer_AndRejectsDataThatIsNotAnArray()
        {
            LogIn();
            Assert.Equal(new object[] { "ana", "secreto" }, dataOut);
            Assert.Equal("", error);

            Assert.Equal(1, bridge.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("Falta el usuario o la contraseña", error);

            // A plain string where an object array is due is expected to fail in the bridge as a
            // COMException.
            Assert.Throws<COMException>(() => bridge.ProgramLogin("ana", out dataOut, out error));
        }

        [Fact]
        public void ProviderCalls_ForwardToTheServer()
        {
            LogIn();
            int errorCount, recsOut;
            object ownerData = "dueño";
            Assert.Equal(DBNull.Value, bridge.AS_ApplyUpdates("Empleados", "1;Ana", 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Contains("Empleados", ((string)bridge.AS_GetProviderNames()).Split(','));

            object parameters = DBNull.Value;
            Assert.Equal("1;Ana", bridge.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);

            Assert.Equal("a,b", bridge.AS_DataRequest("Empleados", new object[] { "a", "b" }));
            Assert.Equal("", bridge.AS_DataRequest("Empleados", DBNull.Value));

            Assert.Equal("dueño", bridge.AS_GetParams("Empleados", ref ownerData));
            Assert.Equal("fila", bridge.AS_RowRequest("Empleados", "fila", 0, ref ownerData));
            bridge.AS_Execute("Empleados", "BORRAR", ref parameters, ref ownerData);
            Assert.Equal("BORRAR", parameters);
        }

        [Fact]
        public void ServerFaults_ReachTheClientAsComExceptionsWithTheServersMessage()
        {
            var notLoggedIn = Assert.Throws<COMException>(() => bridge.Generic(new object[] { "a" }, out dataOut));
            Assert.Equal("La sesión no ha hecho login en el servidor", notLoggedIn.Message);

            LogIn();
            int recsOut;
            object parameters = DBNull.Value, ownerData = null;
            var unknown = Assert.Throws<COMException>(
                () => bridge.AS_GetRecords("Nadie", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal("Proveedor no encontrado: Nadie", unknown.Message);
        }

        [Fact]
        public void ApplicationCalls_ForwardToTheServer()
        {
            LogIn();
            bridge.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // EjecutarSQL puts the session's company first: AsignaEmpresa set "EMP01", so {"SELECT
            // 1"} comes back as {"EMP01", "SELECT 1"} with result 1, the input's length.
            Assert.Equal(new object[] { "EMP01", "SELECT 1" }, dataOut);
            Assert.Equal("", error);

            Assert.Equal(2, bridge.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "a", "b" }, dataOut);
            Assert.Equal(3, bridge.GenerarRMT(new object[] { "a", "b", "c" }));
            bridge.BuscarPathProgramaArreglo(new object[] { "prog" }, "p", "t", "c", out dataOut);
            Assert.Equal(new object[] { "prog", "p", "t", "c" }, dataOut);
            bridge.ActualizarSalidas("prog");
            Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void DroppedConnection_EjecutarSQLReconnectsAndLogsInAgain_GenericReportsInactivity()
        {
            LogIn();
            host.Abort();
            // The new host starts fresh sessions, not logged in and with company "". A result of 1
            // shows the bridge reconnected and logged in again, and the "" first element shows
            // AsignaEmpresa was not repeated.
            host = AppServer.Program.Start(port);
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "", "SELECT 1" }, dataOut);

            // No host is running now, so reconnecting fails and Generic reports the inactivity
            // message.
            host.Abort();
            var dropped = Assert.Throws<COMException>(() => bridge.Generic(new object[] { "a" }, out dataOut));
            Assert.Contains("El tiempo de inactividad ha sido superado", dropped.Message);

            // A delta whose call timed out may already be applied, so it is not sent again.
            host = AppServer.Program.Start(port);
            // Set_Appserver again before logging in, after the failed call above.
            bridge.Set_Appserver("localhost", port.ToString());
            LogIn();
            host.Abort();
            host = AppServer.Program.Start(port);
            int errorCount;
            object ownerData = null;
            var timedOut = Assert.Throws<COMException>(
                () => bridge.AS_ApplyUpdates("Pedidos", "1;Ana", 0, out errorCount, ref ownerData));
            Assert.Contains("El tiempo de inactividad ha sido superado", timedOut.Message);
        }

        [Fact]
        public void Dispose_ClosesTheConnection()
        {
            LogIn();
            bridge.Dispose();
            // After Dispose the bridge no longer reaches the server, so even a call the server
            // would answer fails.
            Assert.Throws<COMException>(() => bridge.Generic(new object[] { "a" }, out dataOut));
        }
    }
}
