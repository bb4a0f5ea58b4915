/*
 * Parcel data whose reference and codes Construccion writes as XML.
 */
using System;

namespace GARVEREX.Catastro {
    public class Parcela {
        public String RefCatastral;
        public UInt16 CodDelegacion;
        public UInt16 CodMunicipio;
    }
}
