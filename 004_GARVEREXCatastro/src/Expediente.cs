/*
 * Empty type with only a parameterless constructor, referenced by Construccion.
 */
namespace GARVEREX.Catastro {
    public class Expediente {
        public Expediente() {  }
    }
}
