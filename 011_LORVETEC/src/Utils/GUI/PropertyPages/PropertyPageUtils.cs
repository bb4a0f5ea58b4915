namespace LORVETEC.Utils.GUI.PropertyPages {
	#region Using directives

  #region Native
  using System.Collections.Generic;
  using System.Windows.Forms;
  #endregion Native

  using LORVETEC.Utils.GUI.CommonControls;
  #endregion Using directives

  /// <summary>
  /// Summary description for PropertyPageUtils.
  /// </summary>
  public static class PropertyPageUtils {
    /// <summary>
    /// Retrieves the <see cref="cPropertyPage"/> collection for
    /// a supported object.
    /// </summary>
    /// <param name="oObj">Supported object.</param>
    /// <returns>Read <see cref="cPropertyPage"/> collection.</returns>
    public static
  List<cPropertyPage> GetPropertyPages(object oObj){
      // The default asks for pages of every context.
      return GetPropertyPages(oObj, ePropertyPageContext.All);
    }

    /// <summary>
    /// Retrieves the <see cref="cPropertyPage"/> collection for a
    /// supported object.
    /// </summary>
    /// <param name="oObj">Supported object.</param>
    /// <param name="oContext"><see cref="ePropertyPageContext"/>.</param>
    /// <returns>Read <see cref="cPropertyPage"/> collection.</returns>
    public static
  List<cPropertyPage> GetPropertyPages(object oObj, ePropertyPageContext oContext){
              List<cPropertyPage> lReturned = null;
              
        iPropertyPages oPPsSimple = oObj as iPropertyPages;
        iPropertyPagesEx oPPsContext = oObj as iPropertyPagesEx;

        // The context-aware interface is checked first, so an object that implements both gets a
        // context-filtered list.
        if (oPPsContext != null) {
          lReturned = oPPsContext.GetPropertyPages(oContext);
        }
        else if (oPPsSimple != null) {
          lReturned = oPPsSimple.PropertyPages;
        }

        // Callers never get null. An unsupported object, or one that returns null, yields an empty
        // list.
        if (lReturned == null) {
          lReturned = new List<cPropertyPage>();
        }

      return lReturned;
    }
  }
}
