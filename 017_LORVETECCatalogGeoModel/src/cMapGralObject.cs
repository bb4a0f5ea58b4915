using System;
using System.Drawing;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
    /// Define common properties, methods and events for any map object type
	/// </summary>
	public class cMapGralObject
	{
		#region Members
        /// <summary>
        /// Specifies the type of map object
        /// </summary>
        public enum eMapObjectTypes
		{
            /// <summary>
            /// Null map object type
            /// </summary>
            Null		= -1,

            /// <summary>
            /// Feature symbol type
            /// </summary>
            Feature		= 0,

            /// <summary>
            /// Map object type
            /// </summary>
            Object		= 1,

            /// <summary>
            /// Map layer type
            /// </summary>
            Layer		= 2,

            /// <summary>
            /// Symbol object type
            /// </summary>
            Symbol		= 3,

            /// <summary>
            /// 3D-Object type
            /// </summary>
            Object3D	= 4,

            /// <summary>
            /// Thematic type
            /// </summary>
            Thematic	= 5,

            /// <summary>
            /// Dataset node type (legend)
            /// </summary>
            Dataset		= 6
		};

		// Members
        /// <summary>
        /// Specifies the map object type
        /// </summary>
        protected eMapObjectTypes   m_eObjectType;
        /// <summary>
        /// Internal so that code in this assembly can read the flag without the virtual GetEnabled.
        /// </summary>
        internal bool				m_bEnabled;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of an object
		/// </summary>
        public cMapGralObject(eMapObjectTypes eObjectType)
		{
            m_eObjectType   = eObjectType;
            m_bEnabled      = true;
		}
        /// <summary>
        /// Creates an instance of an object from another
        /// </summary>
        /// <param name="oSrcObject">Source object</param>
        public cMapGralObject(cMapGralObject oSrcObject)
        {
            this.Copy(oSrcObject);
        }
        /// <summary>
        /// Makes this object a copy of another native object
        /// </summary>
        /// <param name="oSrcObject">Source object</param>
        public virtual void Copy(cMapGralObject oSrcObject)
        {
            m_eObjectType   = oSrcObject.m_eObjectType;
            m_bEnabled      = oSrcObject.m_bEnabled;
        }
		#endregion
		
		#region Methods
        /// <summary>
        /// Retrieves the type of this map object
        /// </summary>
        /// <returns>Member of the eMapObjectTypes enumeration</returns>
        public eMapObjectTypes GetObjectType()
        {
            return m_eObjectType;
        }

        /// <summary>
        /// Renders a symbol that represents the map object. The default
        /// method only reports whether the object is disabled or not supported
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object drawing on</param>
        /// <param name="x">The left position of the box</param>
        /// <param name="y">The top position of the box</param>
        /// <param name="cx">The width of the box</param>
        /// <param name="cy">The height of the box</param>
        public virtual eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, int x, int y, int cx, int cy)
        {
            // A disabled object reports Disabled before any support check, and overrides can keep
            // that same priority.
            if(!m_bEnabled) return eRenderSymbolResults.Disabled;
            return eRenderSymbolResults.NoSupported;
        }
        /// <summary>
        /// Gets a value indicating whether the map object is enabled
        /// </summary>
        /// <returns>True if this object is enabled or false otherwise</returns>
        public virtual bool GetEnabled()
        {
            return m_bEnabled;
        }
        /// <summary>
        /// Sets a value indicating whether the map object should be enabled
        /// </summary>
        /// <param name="bEnable">New object state</param>
        public virtual void SetEnabled(bool bEnable)
        {
            m_bEnabled = bEnable;
        }
		#endregion
	};


    /// <summary>
    /// Defines a list of aliases (keys and values) used to expand and collapse strings
    /// </summary>
	/// <remarks>
	/// To expand alias into strings the ExpandValues (expansion) property must bet TRUE
	/// </remarks>
    public class cMapAliases : System.Collections.Hashtable
	{
		#region Internal Class

		// Constructor holder for key + value aliases
		internal class _cMapAlias
		{
			public string		Key;
			public string		ExpandedValue;
			public cMapAliases	Aliases;

			public _cMapAlias(object oKey, string sExpandedValue, cMapAliases oParent)
			{
				this.Key			= oKey.ToString();
				this.ExpandedValue	= sExpandedValue;
				this.Aliases		= oParent;
			}
			public _cMapAlias(string sKey, string sExpandedValue, cMapAliases oParent)
			{
				this.Key			= sKey;
				this.ExpandedValue	= sExpandedValue;
				this.Aliases		= oParent;
			}
		};

		// Internal comparers
		private class _cComparerObByDescrLength:IComparer
		{
			public int Compare(object oObject_1, object oObject_2)
			{
				// Sorts aliases by expanded value length, shortest first. For example, lengths 3,
				// 10 and 5 sort as 3, 5, 10.
				int		iLength1	= ((_cMapAlias)oObject_1).ExpandedValue.Length;
				int		iLength2	= ((_cMapAlias)oObject_2).ExpandedValue.Length;
				if(iLength1 == iLength2)
					return 0;

				if(iLength1 >= iLength2)
					return 1;
				return -1;
			}
		};

		private class _cComparerObByDescrInvLength:IComparer
		{
			public int Compare(object oObject_1, object oObject_2)
			{
				// Longest first. Collapse relies on this order so that a longer value is replaced
				// before a shorter one that is its prefix, e.g. "C:\App\Data" before "C:\App".
				int		iLength1	= ((_cMapAlias)oObject_1).ExpandedValue.Length;
				int		iLength2	= ((_cMapAlias)oObject_2).ExpandedValue.Length;
				if(iLength1 == iLength2)
					return 0;

				if(iLength1 <= iLength2)
					return 1;
				return -1;
			}
		};
		#endregion

		#region Members

		/// <summary>
		/// Indicates whether alias keys are expanded into their values
		/// </summary>
		public bool ExpandValues;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of an aliases list
		/// </summary>
		public cMapAliases():base()
		{
			this.ExpandValues	= true;
			this.InitInfo();
		}

		/// <summary>
		/// Creates an instance of an aliases list
		/// </summary>
		/// <param name="bInitBasicValues">Indicates whether the object should declare predefined keys like $PROGRAM_PATH$</param>
		public cMapAliases(bool bInitBasicValues):base()
		{
			this.ExpandValues	= true;
			if(bInitBasicValues)  this.InitInfo();
		}
		/// <summary>
		/// Creates an instance of an aliases list from another
		/// </summary>
		/// <param name="oSrcAliases">Source object</param>
		public cMapAliases(cMapAliases oSrcAliases)
		{
			this.Copy(oSrcAliases);
		}
		#endregion

		#region Methods

		// Determines whether the string contains any alias...
		/// <summary>
		/// Determines whether the string contains alias in a form such as $INSTALL_PATH$
		/// </summary>
		/// <param name="sText">String to examine</param>
		/// <returns></returns>
		public static bool ContainsAlias(string sText)
		{
			// A lone '$', or "$$" with nothing between, does not count as an alias. "a$X$b"
			// returns true, "a$b" returns false and "$$" returns false. A null sText throws.
			int		iKeyStart	= sText.IndexOf("$");
			if(iKeyStart != -1)
			{
				int	iKeyEnd	= sText.IndexOf("$", iKeyStart + 1);
				return (iKeyEnd - iKeyStart) > 1;
			}
			return false;
		}

		/// <summary>
		/// Assign the alias list with another map list
		/// </summary>
		/// <param name="oSrcAliases"></param>
		public virtual void Copy(cMapAliases oSrcAliases)
		{
			this.ExpandValues	= oSrcAliases.ExpandValues;
			base.Clear();
			IDictionaryEnumerator	oEnumerator	= oSrcAliases.GetEnumerator();
			while(oEnumerator.MoveNext())
			{
				// Keys and values are stored as strings, so the copy never shares value objects
				// with the source. A value that is not set (WIN_PATH off Windows) is copied empty.
				base.Add(oEnumerator.Key.ToString(), Convert.ToString(oEnumerator.Value));
			}
		}

        internal void InitInfo()
        {
			base.Clear();

            // Prepare predefined ($...$) key = values
            string      _sAppPath	= System.IO.Path.GetDirectoryName(System.ApplicationHelper.ExecutablePath);
			string		sDrive;

            // Predeclared keys are uppercase. Expand upper-cases the names it looks up, so stored
            // keys must be uppercase to be found.
            base.Add("WIN_PATH",	System.Environment.GetEnvironmentVariable("windir"));
            base.Add("SYSTEM_PATH",	System.Environment.SystemDirectory);
            base.Add("TEMP_PATH",	System.IO.Path.GetTempPath());
            base.Add("APP_PATH",	_sAppPath);
            base.Add("DATA_PATH",	_sAppPath+"\\Data");
            base.Add("GPL_PATH",	_sAppPath+"\\GpcPrograms");
            base.Add("COMMON_PATH",	System.Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
            base.Add("PROGRAM_PATH",System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));

            // Local/UNC drive volume
		    sDrive	= System.IO.Path.GetPathRoot(_sAppPath);
		    // The root must have more than two characters, so a "C:" root with no separator adds
		    // no APP_VOLUME. "C:\" gives "C:", and "\\srv\share\" gives "\\srv\share". A UNC root
		    // with no further separator is used whole.
		    if(sDrive.Length > 2)
		    {
			    if(sDrive[1] == ':')
					base.Add("APP_VOLUME", sDrive.Substring(0, 2));
			    else
			    if(sDrive[0] == '\\' && sDrive[1] == '\\' ||
				    sDrive[0] == '/'  && sDrive[1] == '/')
			    {
				    // '/' is searched before '\\', so a root that mixes the two ends at the first
				    // '/'.
				    int		iEndVolume	= sDrive.IndexOf('/', 2);
				    if(iEndVolume == -1)
					    iEndVolume	= sDrive.IndexOf('\\', 2);
					base.Add("APP_VOLUME", iEndVolume !=-1? sDrive.Substring(0, iEndVolume): sDrive);
			    }
		    }
        }

        /// <summary>
        /// Returns the custom aliases with their values expanded, sorted by length, and then the
        /// seven predeclared keys placed ahead of them. DATA_PATH and GPL_PATH are not predeclared,
        /// so they sort with the custom keys. With bInverse true, longer values come first within
        /// the custom part.
        /// </summary>
        internal _cMapAlias[] GetOrdered(bool bInverse)
		{
			int				iIdxAdd		= 0;
			int				iKeysCount	= base.Count;
			int				iCustomCount;
			IDictionaryEnumerator	oEnumerator	= base.GetEnumerator();
			iCustomCount	= 0;

			// Calculate custom keys
			while(oEnumerator.MoveNext())
				if(!PredeclaredKey(oEnumerator.Key))
					++iCustomCount;

			_cMapAlias[]    oMapKeys    = new _cMapAlias[iCustomCount];

			// Make a list with key and expanded values
			oEnumerator.Reset();
			iIdxAdd		= 0;
			while(oEnumerator.MoveNext())
			{
				if(!PredeclaredKey(oEnumerator.Key))
					oMapKeys[iIdxAdd++] = new _cMapAlias(oEnumerator.Key, Expand(oEnumerator.Value), this);
			}

			// Order list
			if(bInverse)
				Array.Sort(oMapKeys, new cMapAliases._cComparerObByDescrInvLength());
			else
				Array.Sort(oMapKeys, new cMapAliases._cComparerObByDescrLength());

			// Insert pre-defined keys before all the rest to avoid some ambiguities
			oEnumerator.Reset();
			iIdxAdd		= 0;
            ArrayList   oMapList    = new ArrayList(oMapKeys);
            // APP_VOLUME may be missing. The indexer then yields an empty string, which Collapse
            // skips because its length is zero.
            oMapList.Insert(iIdxAdd++, new _cMapAlias("WIN_PATH",		(string)this["WIN_PATH"],		this));
            oMapList.Insert(iIdxAdd++, new _cMapAlias("SYSTEM_PATH",	(string)this["SYSTEM_PATH"],	this));
            oMapList.Insert(iIdxAdd++, new _cMapAlias("TEMP_PATH",		(string)this["TEMP_PATH"],		this));
            oMapList.Insert(iIdxAdd++, new _cMapAlias("COMMON_PATH",	(string)this["COMMON_PATH"],    this));
            oMapList.Insert(iIdxAdd++, new _cMapAlias("PROGRAM_PATH",   (string)this["PROGRAM_PATH"],   this));
            oMapList.Insert(iIdxAdd++, new _cMapAlias("APP_PATH",		(string)this["APP_PATH"],       this));
            oMapList.Insert(iIdxAdd++, new _cMapAlias("APP_VOLUME",		(string)this["APP_VOLUME"],     this));

            return (_cMapAlias[])oMapList.ToArray(typeof(_cMapAlias));
        }

		/// <summary>
		/// The comparison ignores case. These seven keys are rebuilt from the environment and are
		/// never written out by Serialize.
		/// </summary>
		internal bool PredeclaredKey(string sKey)
		{
			if(sKey == null) return false;

			sKey = sKey.ToUpper();

			return (	sKey.Equals("WIN_PATH")	||
						sKey.Equals("SYSTEM_PATH")	||
						sKey.Equals("TEMP_PATH")	||
						sKey.Equals("COMMON_PATH")	||
						sKey.Equals("PROGRAM_PATH")	||
						sKey.Equals("APP_PATH")	||
						sKey.Equals("APP_VOLUME")
				   );
		}
		internal bool PredeclaredKey(object oKey)
		{
			if(oKey == null) return false;

			return PredeclaredKey(oKey.ToString());
		}

		/// <summary>
		/// Expands alias keys into the full formed string value
		/// </summary>
		/// <param name="sValue">String</param>
		/// <param name="bRecursive">Indicates whether expanded values are evaluated again</param>
		/// <returns></returns>
		public string Expand(string sValue, bool bRecursive)
		{
			// Returns empty for null or empty input even when ExpandValues is false.
			if(sValue == null || sValue.Length <= 0)
				return string.Empty;
			if(!ExpandValues)
				return sValue;

			int		iIdxPrefix, iIdxSuffix;
			string	sAlias, sOrigKey;
			string	sNewValue	= sValue;
			string	sExpanded	= string.Empty;
			bool	bDirectKey	= false;
			bool	bProcess;
			do
			{
				bProcess	= false;
				// Each pass copies text up to the next $KEY$ and replaces the key by its value.
				// Unknown keys are re-emitted in uppercase with their dollars, so "$foo$" becomes
				// "$FOO$" when FOO is absent.
				while((iIdxPrefix = sNewValue.IndexOf('$', 0)) != -1)
				{
					// Get alias key name
					if((iIdxSuffix = sNewValue.IndexOf('$', iIdxPrefix+1)) == -1)
					{
						// With an unmatched '$' the rest is copied as it stands, and the result is
						// never re-expanded.
						bRecursive	= false;
						break;
					}
					sAlias	= sNewValue.Substring(iIdxPrefix+1, iIdxSuffix - iIdxPrefix - 1).ToUpper();
					if(!base.ContainsKey(sAlias))
					{
						// Don't expand key but, strip prefix/suffix from non existing keys
						sOrigKey	= "$" + sAlias + "$";
						bDirectKey	= false;
					}
					else
					{
						sOrigKey	= (string)base[sAlias];
						bDirectKey	= true;
					}

					// Generate value
					sExpanded	+= sNewValue.Substring(0, iIdxPrefix) + sOrigKey;
					sNewValue	= sNewValue.Substring(iIdxSuffix+1);
				}
				// Add rest of chars
				if(sNewValue.Length > 0)
				{
					sExpanded	+= sNewValue;
					sNewValue	= string.Empty;
				}
				// Only the last alias found in a pass decides re-expansion. If it was unknown, the
				// whole result is returned even when earlier values held further $KEY$. A value
				// that refers to itself repeats this loop without end.
				if(bRecursive)
				{
					// Must recursively evaluate value if not direct key found...
					if(bDirectKey)
					{
						sNewValue	= sExpanded;
						if(sNewValue.IndexOf('$', 0) != -1)
						{
							sExpanded	= string.Empty;
							bProcess	= true;
						}
					}
				}
			}while(bProcess);
			return sExpanded;
		}
		/// <summary>
		/// Expands alias keys into the full formed string value
		/// </summary>
		/// <param name="sValue">String</param>
		/// <returns></returns>
		public string Expand(string sValue)
		{
			if(sValue == null) return string.Empty;

			return Expand(sValue, true);
		}
		/// <summary>
		/// Expands alias keys into the full formed string value
		/// </summary>
		/// <param name="oValue">String</param>
		/// <returns></returns>
		public string Expand(object oValue)
		{
			if(oValue == null) return string.Empty;

			return Expand(oValue.ToString(), true);
		}

		/// <summary>
		/// Collapses a value string into one based in aliases. Must collapse to original string
		/// if ExpandValues is false.
		/// </summary>
		/// <param name="sKey">The key to collapse</param>
		/// <param name="sValue">The value</param>
		/// <returns></returns>
		public string CollapseAlias(string sKey, string sValue)
		{
			if(sValue == null || sValue.Length <= 0)
				return string.Empty;

			// Predeclared keys are kept as they are, so they never collapse into each other.
			if(sKey != null && sKey.Length > 0 && PredeclaredKey(sKey))
				return sValue;

			string					sExpanded, sMapKey;
			_cMapAlias[]			oKeyValues	= this.GetOrdered(true);
			for(int iIdx = 0, iKeyCount = oKeyValues.GetLength(0); iIdx < iKeyCount; iIdx++)
			{
				sMapKey	= oKeyValues[iIdx].Key;
				// A key is never collapsed into itself. Without this, DATA_PATH's own value would
				// become "$DATA_PATH$".
				if(sKey == null || !sKey.Equals(sMapKey))
				{
					sExpanded	= oKeyValues[iIdx].ExpandedValue;
					// Replace if possible
					if(sExpanded.Length > 0)
						sValue	= sValue.Replace(sExpanded, '$' + sMapKey + '$');
				}
			}
			return sValue;
		}

		/// <summary>
		/// Collapses a value string into one based in aliases. Must collapse to original string
		/// if ExpandValues is false.
		/// </summary>
		/// <param name="sKey">The key to collapse</param>
		/// <param name="oValue">The object value to convert to string</param>
		/// <returns></returns>
		public string CollapseAlias(string sKey, object oValue)
		{
			// Unlike the string overload, a null key here returns an empty string instead of
			// collapsing with no key.
			if(sKey == null || oValue == null) return string.Empty;

			return CollapseAlias(sKey, oValue.ToString());
		}
		/// <summary>
		/// Collapses a value string into one based in aliases. Must collapse to original string
		/// if ExpandValues is false.
		/// </summary>
		/// <param name="oKey">The object key to convert to string</param>
		/// <param name="oValue">The object value to convert to string</param>
		/// <returns></returns>
		public string CollapseAlias(object oKey, object oValue)
		{
			if(oKey == null || oValue == null) return string.Empty;

			return CollapseAlias(oKey.ToString(), oValue.ToString());
		}
		/// <summary>
		/// Collapses a value string into one based in aliases. Must collapse to original string
		/// if ExpandValues is false.
		/// </summary>
		/// <param name="sValue">The string value to collapse</param>
		/// <returns></returns>
		public string Collapse(string sValue)
		{
			if(sValue == null) return string.Empty;

			return CollapseAlias(string.Empty, sValue);
		}
		/// <summary>
		/// Collapses a value string into one based in aliases. Must collapse to original string
		/// if ExpandValues is false.
		/// </summary>
		/// <param name="oValue">The object value to convert to string and collapse</param>
		/// <returns></returns>
		public string Collapse(object oValue)
		{
			if(oValue == null) return string.Empty;

			return CollapseAlias(string.Empty, oValue.ToString());
		}
		#endregion
		
		#region Properties

		/// <summary>
		/// Retrieves the application path for the specified key
		/// </summary>
		/// <remarks>Intended to be used internally as quick method to retrieve application path</remarks>
		public string ApplicationPath
		{
			get
			{
				return Convert.ToString(base["APP_PATH"]);
			}
		}
		/// <summary>
		/// Retrieves the data path for the specified key
		/// </summary>
		/// <remarks>Intended to be used internally as quick method to retrieve data path</remarks>
		public string DataPath
		{
			get
			{
				return Convert.ToString(base["DATA_PATH"]);
			}
		}

		#endregion

		#region Indexers

		/// <summary>
		/// Gets or sets a key-value pair in the current collection
		/// </summary>
		public string this[object key]
		{
			get
			{
				object	oValue	= base[key];
				// A missing key reads as an empty string. A non-string value stored through the
				// base would throw on the cast.
				return oValue == null? string.Empty: (string)oValue;
			}
			set
			{
				base[key] = value;
			}
		}
		#endregion

		#region Database

		/// <summary>
		/// Retrieves the list from a database
		/// </summary>
		/// <param name="oAdoConnection">An ADO.NET connection</param>
		/// <param name="oDefAliases">A list with declared aliases as keys and values. Values will be used to override database values</param>
		/// <returns>True if the list was loaded or false in case of error</returns>
		public bool LoadInfo(IDbConnection oAdoConnection, cMapAliases oDefAliases)
		{
			// A null reader means failure, and the table is then left unchanged. Reaching InitInfo
			// clears all earlier content.
			IDataReader	oReader	= AdoHelper.OpenRecordset(oAdoConnection, "SELECT * FROM tblGralAlias ORDER BY ID");
			if(oReader == null) return false;

			// Prepare predefined ($...$) key = values
			this.InitInfo();

			// The caller's aliases are added first, and for database names they also replace the
			// database value.
			if(oDefAliases != null)
			{
				// Override first values with our declared aliases
				IDictionaryEnumerator	oDefEnumerator1	= oDefAliases.GetEnumerator();
				while(oDefEnumerator1.MoveNext())
				{
					if(base.ContainsKey(oDefEnumerator1.Key))
						base[oDefEnumerator1.Key]	= oDefEnumerator1.Value;
					else
						base.Add(oDefEnumerator1.Key, oDefEnumerator1.Value);
				}
			}

			while(oReader.Read())
			{
				// Load database values
				string		sName	= Convert.ToString(oReader["Name"]);
				string		sValue	= Convert.ToString(oReader["Value"]);
				if(sName.Length > 0)
				{
					// Names are upper-cased to match Expand's lookups. Empty names are skipped.
					sName	= sName.ToUpper();
					if(oDefAliases != null && oDefAliases.ContainsKey(sName))
						sValue	= Convert.ToString(oDefAliases[sName]);

					if(base.ContainsKey(sName))
						base[sName] = ExpandValues? Expand(sValue, false): sValue;
					else
						base.Add(sName, ExpandValues? Expand(sValue, false): sValue);
				}
			}
			oReader.Close();
			oReader.Dispose();

			return true;
		}
		#endregion

		#region Serialization

		/// <summary>
		/// Serializes the object
		/// </summary>
		/// <param name="oXwriter">The XML writter interface on which the object will be serialized</param>
		public virtual void Serialize(System.Xml.XmlTextWriter oXwriter)
		{
			oXwriter.WriteStartElement("MapAliases");

			string	sKey, sValue;
			IDictionaryEnumerator	oEnumerator	= base.GetEnumerator();
			while(oEnumerator.MoveNext())
			{
				sKey		= oEnumerator.Key.ToString().ToUpper();
				// Predeclared keys are skipped because they are rebuilt from the machine on load.
				if(!PredeclaredKey(sKey))
				{
					sValue		= this.CollapseAlias(sKey, oEnumerator.Value);

					if(sKey == "DATA_PATH")
					{
						// Try to use $APP_VOLUME$ instead of full path-drive for maximum compatibility
						try
						{
							string	sDrive	= this["APP_VOLUME"];
							// The comparison is against the APP_VOLUME value as stored, not
							// upper-cased, so it matches only when that value is already
							// uppercase, e.g. "C:" and "C:\Maps" give "$APP_VOLUME$\Maps".
							if(sDrive != null && sDrive.Length > 0 && sValue.Length > sDrive.Length && sValue.Substring(0, sDrive.Length).ToUpper() == sDrive)
							{
								sValue	= "$APP_VOLUME$" + sValue.Substring(sDrive.Length);
							}
						}
						catch
						{
						}
					}

					oXwriter.WriteStartElement("MapAlias");
					oXwriter.WriteAttributeString("Name",	sKey);
					oXwriter.WriteAttributeString("Value",	sValue);
					oXwriter.WriteEndElement();
				}
			}
			oXwriter.WriteEndElement();
		}
		/// <summary>
		/// Loads its state from an XML file element
		/// </summary>
		/// <param name="oXreader">The XML reader</param>
		/// <param name="bRewriteIfExistKey">Indicates behaviour if the indexer (Name) already exist in the hashtable</param>
		/// <remarks>the reader must be located at MapAliases element. This method will fill this instance content</remarks>
		public virtual void Serialize(System.Xml.XmlTextReader oXreader, bool bRewriteIfExistKey)
		{
			// Load list
			if(oXreader.IsEmptyElement) return;
			// The loop stops at the first EndElement, which is expected to be the closing
			// MapAliases. An element with no Name attribute throws here.
			while(oXreader.Read() && oXreader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (string.Compare(oXreader.LocalName, "MapAlias", true) == 0)
				{
					string	sKey	= oXreader.GetAttribute("Name").ToUpper();
					string	sValue	= oXreader.GetAttribute("Value");
					if(bRewriteIfExistKey)
					{
						// Names are stored in uppercase to match Expand. Values are stored as they
						// were written, still collapsed, and Expand resolves them later.
						if(!ContainsKey(sKey))
							Add(sKey, sValue);
						else
							base[sKey] = sValue;
					}
					else
					{
						if(!ContainsKey(sKey))
							Add(sKey, sValue);
					}
				}
			}
		}
		/// <summary>
		/// Loads its state from an XML file element
		/// </summary>
		/// <param name="oXreader">The XML reader</param>
		/// <remarks>the reader must be located at MapAliases element. This method will fill this instance content</remarks>
		public virtual void Serialize(System.Xml.XmlTextReader oXreader)
		{
			this.Serialize(oXreader, true);
		}
		#endregion
	};
}
