/*
 * Holds an order number that Construccion.VolcarXML writes as car.
 */
using System;

namespace GARVEREX.Catastro {
    public class Cargo {
        public UInt32 NumeroOrden;
    }
}
