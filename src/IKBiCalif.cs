/*
 * Declares the COM-visible contract that KBiCalif implements for COM clients. Arguments and
 * outputs are typed as Object so callers can pass variants, which KBiCalif casts to object[]
 * before forwarding them to the WCF service contract.
 */
using System;
using System.Runtime.InteropServices;
namespace KBiCalifBD
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("2194ED0B-9B61-4FFE-AE21-36F11C03DFCF")]
    public interface IKBiCalif
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }
}
