using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using KNmMboniWCF;
using Xunit;

namespace KNmMboniBD.Tests
{
    /// <summary>
    /// Each test drives a real KNmMboni against the stand-in server hosted on a free localhost port.
    /// </summary>
    public class KNmMboniTests : IDisposable
    {
        private readonly Servidor servidor;
        private readonly KNmMboni cliente = new KNmMboni();

        public KNmMboniTests()
        {
            // Binding port 0 makes the system choose a free port; its number is read and the
            // listener released so Servidor can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            servidor = new Servidor(puerto, "ana", "secreta");
            servidor.Open();
            cliente.Set_Appserver("localhost", puerto.ToString());
        }

        /// <summary>
        /// Runs after every test, including ReleaseConnection, which has already disposed cliente,
        /// so a second Dispose must not throw.
        /// </summary>
        public void Dispose()
        {
            cliente.Dispose();
            servidor.Abort();
        }

        private int Login(string clave, out object datos, out string error)
        {
            return cliente.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        [Fact]
        public void ConnectAndLogIn()
        {
            object datos; string error;
            Assert.Equal(1, Login("mala", out datos, out error));
            Assert.Equal("Usuario o clave no válidos", error);
            Assert.Equal(0, Login("secreta", out datos, out error));
            // Logins counts successful logins on this test's own server, so the first success
            // gives 1.
            Assert.Equal(new object[] { "ana", 1 }, datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void ReadRecords()
        {
            object datos; string error; int recs; object dueno = null;
            Login("secreta", out datos, out error);
            object parametros = 5;
            // The server echoes {5} and '', so the single value 5 is expected to arrive as a
            // one-element array and the null command text as an empty string; RecsOut is that
            // array's length, 1.
            Assert.Equal("Provider P, command '', params {5}", cliente.AS_GetRecords("P", -1, out recs, 0, null, ref parametros, ref dueno));
            Assert.Equal(1, recs);
            Assert.Equal("", parametros);
            parametros = DBNull.Value;
            // DBNull.Value is expected to reach the server as one empty string.
            Assert.Equal("Provider P, command 'C', params {''}", cliente.AS_GetRecords("P", -1, out recs, 0, "C", ref parametros, ref dueno));
            parametros = new object[] { 1, "b" };
            Assert.Equal("Provider P, command 'C', params {1, 'b'}", cliente.AS_GetRecords("P", -1, out recs, 0, "C", ref parametros, ref dueno));
            Assert.Equal(2, recs);
        }

        [Fact]
        public void ApplyUpdates()
        {
            object datos; string error; int errores; object dueno = null;
            Login("secreta", out datos, out error);
            // The server returns null for a non-empty byte array; the test expects the client to
            // pass that back as DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("P", new byte[] { 1 }, -1, out errores, ref dueno));
            Assert.Equal(0, errores);
            // An empty string is not a byte array, so the server sets ErrorCount to 1 and returns
            // its message string.
            Assert.IsType<string>(cliente.AS_ApplyUpdates("P", "", -1, out errores, ref dueno));
            Assert.Equal(1, errores);
        }

        [Fact]
        public void ProviderCalls()
        {
            object datos; string error; object dueno = null;
            Login("secreta", out datos, out error);
            Assert.Equal("{''}", cliente.AS_DataRequest("P1", DBNull.Value));
            Assert.Equal("{1, 'b'}", cliente.AS_DataRequest("P1", new object[] { 1, "b" }));
            Assert.Equal("Params of P2", cliente.AS_GetParams("P2", ref dueno));
            Assert.Equal("Provider P3, row 'fila', request type 2", cliente.AS_RowRequest("P3", "fila", 2, ref dueno));
            object parametros = "x";
            cliente.AS_Execute("P4", "C", ref parametros, ref dueno);
            Assert.Equal("Executed P4, command 'C', params 'x'", parametros);
            // Each session keeps provider names in first-use order without repeats, so P1, used
            // twice, is listed once.
            Assert.Equal("P1,P2,P3,P4", cliente.AS_GetProviderNames());
        }

        [Fact]
        public void ApplicationCalls()
        {
            object datos; string error;
            Login("secreta", out datos, out error);
            Assert.Equal(2, cliente.Generic(new object[] { 1, "b" }, out datos));
            Assert.Equal(new object[] { "b", 1 }, datos);
            // Generic returns the reversed array and the element count; DBNull.Value is expected
            // to arrive as one empty string.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.ActualizarSalidas("PROG");
            cliente.BuscarPathProgramaArreglo(new object[] { "p1", "p2" }, "par", "tipo", "cod", out datos);
            Assert.Equal(new object[] { "p1 par tipo cod", "p2 par tipo cod" }, datos);
            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));
            cliente.AsignaEmpresa(new object[] { "E1" });
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "select 1", 7 }, out datos, out error));
            // The second element is the input length minus one: two elements give 1.
            Assert.Equal(new object[] { "select 1", 1 }, datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void ServerErrors()
        {
            object datos; string error;
            // Before a login the session is not started and the server faults with this reason,
            // which the test expects as the COMException's message.
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => cliente.GenerarRMT(new object[0])).Message);
            Login("secreta", out datos, out error);
            Assert.Equal("Sentencia vacía", Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "" }, out datos, out error)).Message);
            // A plain string where an array is expected must fail with a message naming
            // InvalidCastException.
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => cliente.BuscarPathProgramaArreglo("p1", "", "", "", out datos)).Message);
        }

        [Fact]
        public void RecoverFromDroppedSession()
        {
            object datos; string error; int recs; object parametros = 5, dueno = null;
            Login("secreta", out datos, out error);
            // Drop aborts the session, and a new service instance starts not logged in, so each
            // success after a drop shows the client reconnected and logged in again.
            servidor.Drop();
            Assert.Equal("Provider P, command '', params {5}", cliente.AS_GetRecords("P", -1, out recs, 0, null, ref parametros, ref dueno));
            servidor.Drop();
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            servidor.Drop();
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("P", new byte[] { 1 }, -1, out recs, ref dueno));
            servidor.Drop();
            // After the fourth drop in a row the test expects a COMException with this text
            // instead of another recovery.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => cliente.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void RefusedReloginIsComError()
        {
            object datos; string error;
            Login("secreta", out datos, out error);
            // The refused login returns 1 without throwing; after the drop the test expects the
            // reconnect to use these last credentials and fail as a COMException.
            Login("mala", out datos, out error);
            servidor.Drop();
            Assert.Equal("Usuario o clave no válidos", Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "select 1" }, out datos, out error)).Message);
        }

        [Fact]
        public void ReleaseConnection()
        {
            object datos; string error;
            Login("secreta", out datos, out error);
            cliente.Dispose();
            // A disposed client must throw COMException instead of reconnecting, and disposing one
            // that never connected must not throw.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            new KNmMboni().Dispose();
        }
    }
}
