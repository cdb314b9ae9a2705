using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KBiCalifBD.Tests
{
    /// <summary>One test for each public call of KBiCalif, then the rules they rest on.</summary>
    public class KBiCalifTests : IClassFixture<Server>
    {
        readonly Server server;
        readonly KBiCalif bridge;

        public KBiCalifTests(Server server)
        {
            this.server = server;
            // Bridge is created once per fixture, so these tests share one session, and Printed
            // builds up across tests; that is why the checks use Contains.
            bridge = server.Bridge;
        }

        [Fact]
        public void SetAppserver_ReachesTheServer_WhoseFaultsBecomeCOMExceptions()
        {
            KBiCalif other = new KBiCalif();
            // This bridge never logs in, so the stub's fault message is expected to come through
            // as the COMException message.
            other.Set_Appserver(server.HostPort, "KBiCalifWCF");
            Assert.Equal("BuscarFechaServidor: the session has not logged in",
                Assert.Throws<COMException>(() => other.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersResultDataAndErrorText()
        {
            int result;
            object data;
            string error;
            // Login sends "secreto" as the password, and on success the stub echoes the whole
            // array back as data.
            server.Login("ana", out result, out data, out error);
            Assert.Equal(0, result);
            Assert.Equal(new object[] { "ana", "secreto" }, data);
            // An empty user gives result 1, null data and the stub's error text.
            server.Login("", out result, out data, out error);
            Assert.Equal(1, result);
            Assert.Null(data);
            Assert.Equal("No user was given", error);
        }

        [Fact]
        public void Generic_ReturnsTheServersResultAndData()
        {
            object data;
            // The stub returns the array length, 2 here, and echoes the array.
            Assert.Equal(2, bridge.Generic(new object[] { "a", 7 }, out data));
            Assert.Equal(new object[] { "a", 7 }, data);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersClock()
        {
            // The stub answers with its own DateTime.Now on this machine, so a one-minute window
            // on each side is enough.
            Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_SendsTheProgram()
        {
            bridge.ActualizarSalidas("P17");
            Assert.Contains("ActualizarSalidas P17", server.Printed);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_SendsAllFourAndReturnsTheData()
        {
            object data;
            bridge.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "par", "A", "ana", out data);
            // The program array prints as P01,P02 because the stub's Text joins nested arrays with
            // commas.
            Assert.Contains("BuscarPathProgramaArreglo P01,P02 | par | A | ana", server.Printed);
            Assert.Equal(new object[] { "P01", "P02" }, data);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersResult()
        {
            // 3 is the length of the sent array, which is what the stub returns.
            Assert.Equal(3, bridge.GenerarRMT(new object[] { "x", "y", "z" }));
        }

        [Fact]
        public void AsignaEmpresa_SendsTheData()
        {
            bridge.AsignaEmpresa(new object[] { "EMP9" });
            Assert.Contains("AsignaEmpresa EMP9", server.Printed);
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheServersResultDataAndError()
        {
            object data;
            string error;
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
            // The stub sets the error text to an empty string, not null.
            Assert.Equal("", error);
        }

        [Fact]
        public void ASApplyUpdates_ReturnsANullResultAsDBNull()
        {
            int errors;
            object owner = "dueño";
            // The stub returns null and an ErrorCount of 0; the bridge is expected to hand back
            // DBNull.Value in place of null.
            Assert.Same(DBNull.Value, bridge.AS_ApplyUpdates("prov", "delta", 5, out errors, ref owner));
            Assert.Equal(0, errors);
            Assert.Contains("AS_ApplyUpdates prov | delta | 5 | dueño", server.Printed);
        }

        [Fact]
        public void ASGetRecords_SendsTheParamsAndResetsThem()
        {
            int records;
            object parameters = new object[] { "a", 1 };
            object owner = "dueño";
            // The stub returns the command text followed by the parameters, "SELECT,a,1", and
            // reports RecsOut as the number of parameters, 2. Afterwards the ref parameters are
            // expected to be an empty string.
            Assert.Equal("SELECT,a,1", bridge.AS_GetRecords("prov", -1, out records, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(2, records);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void ASGetRecords_SendsNullCommandDBNullAndOneValueAsArrays()
        {
            int records;
            object parameters = DBNull.Value;
            object owner = "dueño";
            // The expected "," and 1 record mean the stub got a Params array with one item, and
            // both the command and that item print as empty.
            Assert.Equal(",", bridge.AS_GetRecords("prov", -1, out records, 0, null, ref parameters, ref owner));
            Assert.Equal(1, records);
            Assert.Equal("", parameters);
            parameters = 5;
            // A single value 5 is wrapped in a one-item array, which gives "SELECT,5" and 1
            // record.
            Assert.Equal("SELECT,5", bridge.AS_GetRecords("prov", -1, out records, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(1, records);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void ASDataRequest_ReturnsTheServersResult()
        {
            Assert.Equal("x,y", bridge.AS_DataRequest("prov", new object[] { "x", "y" }));
        }

        [Fact]
        public void GenericAndASDataRequest_SendDBNullAsOneEmptyItem()
        {
            object data;
            // DBNull goes out as a one-item array whose item is an empty string, so the stub
            // returns 1 and echoes { "" }.
            Assert.Equal(1, bridge.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
            Assert.Equal("", bridge.AS_DataRequest("prov", DBNull.Value));
        }

        [Fact]
        public void ASGetProviderNames_ReturnsTheProvidersThisSessionNamed()
        {
            // A separate login gives this test its own session. The stub keeps a provider list per
            // session, so the names returned are only the two named here, in order and without
            // duplicates.
            KBiCalif own = server.Login();
            object owner = "";
            own.AS_GetParams("clientes", ref owner);
            own.AS_RowRequest("nomina", "fila", 1, ref owner);
            Assert.Equal("clientes,nomina", own.AS_GetProviderNames());
        }

        [Fact]
        public void ASGetParams_ReturnsTheServersResult()
        {
            object owner = "dueño";
            // The stub returns the owner data as text.
            Assert.Equal("dueño", bridge.AS_GetParams("prov", ref owner));
        }

        [Fact]
        public void ASRowRequest_ReturnsTheServersResult()
        {
            object owner = "dueño";
            // The stub returns the row as text.
            Assert.Equal("fila", bridge.AS_RowRequest("prov", "fila", 2, ref owner));
        }

        [Fact]
        public void ASExecute_SendsTheCommand()
        {
            object parameters = "p";
            object owner = "dueño";
            bridge.AS_Execute("prov", "UPDATE t", ref parameters, ref owner);
            // The printed line shows the provider, the command, the parameters and the owner data
            // in the order they were sent.
            Assert.Contains("AS_Execute prov | UPDATE t | p | dueño", server.Printed);
        }
    }
}
