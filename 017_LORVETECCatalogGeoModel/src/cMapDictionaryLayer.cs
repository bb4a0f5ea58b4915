using System.Collections;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Dictionary of layers, this dictionary is built from the following generation rule:
	/// FOR EACH LAYER IN THE TREE
	///		IF A LAYER WITH THE SAME ZORDER, NAMELAYERCLASS, AND ITS DESCENDANTS DO NOT EXIST 
	///		THEN
	///			INSERT_IN(LAYER, LAYERS_DICTIONARY);
	/// </summary>
	public class cMapDictionaryLayer : Hashtable
	{
		/// <summary>
		/// Reference configuration instance.
		/// </summary>
		protected cMapConfiguration m_objMapCfgInfo;

		/// <summary>
		/// Simple constructor to create an empty instance.
		/// </summary>
		public cMapDictionaryLayer() {}

		/// <summary>
		/// Simple constructor to create a cMapDictionaryLayer instance with the layer class information, specifdying one instance of cMapConfiguration.
		/// </summary>
		/// <param name="oMapCfgInfo">Configuration instance to use.</param>
		public cMapDictionaryLayer(cMapConfiguration oMapCfgInfo)
		{
			LoadInfo(oMapCfgInfo);
		}

		/// <summary>
		/// Builds the map layer class dictionary from a given cMapConfiguration instance.
		/// </summary>
		/// <param name="oMapCfgInfo">Configuration instance to use.</param>
		/// <returns>True when a dictionary was loaded.</returns>
		public bool LoadInfo(cMapConfiguration oMapCfgInfo)
		{
			UnloadInfo();
			m_objMapCfgInfo = oMapCfgInfo;
			// The root is passed twice: as the tree to walk and as pParams[1], used to find the
			// first layer of a repeated class. Building the dictionary moves objects between
			// layers, so it changes the configuration's tree.
			m_objMapCfgInfo.GetRootLayer().DoCallDelegate(new cMapLayer.pfdef_TemplDelegate(cMapLayer.rcsv_AddDictionaryLayerClass), false, this, m_objMapCfgInfo.GetRootLayer());
			return true;
		}

		/// <summary>
		/// Removes all the map layer class information in this dictionary.
		/// </summary>
		public void UnloadInfo()
		{
			m_objMapCfgInfo = null;
			Clear();
		}
	}
}
