/*
 * Empty type with only a public parameterless constructor and no state.
 */
namespace GARVEREX.Catastro {
    public class Suelo {
        public Suelo() { }
    }
}
