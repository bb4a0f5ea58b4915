/*
 * Holds the unit code that Construccion writes, trimmed, as cuc.
 */
using System;

namespace GARVEREX.Catastro {
    public class UdConstructiva {
        public String CodUdConstructiva;
    }
}
