namespace LORVETEC.Graphics.GeomEngine
{
	using System;
	using System.Collections;
	using System.Data;
	using LORVETEC.Data;

	/// <summary>
	/// Versiones de una capa de Geodatabase: cada versión es una tabla hija de otra, registrada en
	/// [GDB_FeatureVersions] (Name, ParentName). Una capa versionada se nombra con la ruta de sus
	/// tablas desde la base, separadas por "/" ("base/v1/v2"). Cada registro de una versión guarda
	/// su estado en la columna STATE_FDID.
	/// </summary>
	internal class Versioning
	{
		public const string STATE_FDID = "_State";
		private const string VERSIONS_TABLE = "GDB_FeatureVersions";

		public enum eVersionStates
		{
			Original = 0,
			Appened  = 1,
			Updated  = 2,
			Deleted  = 3
		}

		#region Índice de registros de una capa versionada
		/// <summary>
		/// Un registro: su posición en el fichero dueño y su ObjectID (negativo si está borrado).
		/// </summary>
		internal class cContainer
		{
			public int index;
			public int ObjectID;
			public cGmdbFileIO OwnerFile;
			public cContainer(int index, int iObjectID, cGmdbFileIO oOwnerFile) { this.index = index; this.ObjectID = iObjectID; this.OwnerFile = oOwnerFile; }
		}

		/// <summary>
		/// Registros ordenados por ObjectID (en valor absoluto) ascendente; la posición es el índice de registro.
		/// </summary>
		internal class cContainers : ArrayList
		{
			public int MaxObjectID = 0;
			public cContainers(int iCapacity) : base(iCapacity) { }
			public new cContainer this[int index]
			{
				get { return (cContainer)base[index]; }
				set { base[index] = value; }
			}
			public int Add(cContainer oContainer)
			{
				if (Math.Abs(oContainer.ObjectID) > this.MaxObjectID) this.MaxObjectID = Math.Abs(oContainer.ObjectID);
				return base.Add(oContainer);
			}
			public int IndexOfKey(object oObjectID)
			{
				int iKey = Convert.ToInt32(oObjectID), lo = 0, hi = this.Count - 1;
				while (lo <= hi)
				{
					int mid = (lo + hi) / 2, iMid = Math.Abs(this[mid].ObjectID);
					if (iMid == iKey) return mid;
					if (iMid < iKey) lo = mid + 1; else hi = mid - 1;
				}
				return -1;
			}
			public bool ContainsKey(object oObjectID) { return this.IndexOfKey(oObjectID) != -1; }
		}
		#endregion

		#region Estado de versión de los elementos
		public static eVersionStates GetVersionedState(cElement oElement)
		{
			int i = cProperty.IndexOfProperty(STATE_FDID, oElement.pProperties);
			if (i == -1 || oElement.pProperties[i].Value == null || oElement.pProperties[i].Value is DBNull) return eVersionStates.Original;
			return (eVersionStates)Convert.ToInt32(oElement.pProperties[i].Value);
		}
		/// <summary>
		/// Quita del elemento la propiedad de estado y devuelve el estado que tenía.
		/// </summary>
		public static eVersionStates UndefineVersionedElement(cElement oElement)
		{
			if (oElement == null) return eVersionStates.Original;
			eVersionStates eState = GetVersionedState(oElement);
			int i = cProperty.IndexOfProperty(STATE_FDID, oElement.pProperties);
			if (i != -1)
			{
				ArrayList aProps = new ArrayList(oElement.pProperties);
				aProps.RemoveAt(i);
				oElement.pProperties = (cProperty[])aProps.ToArray(typeof(cProperty));
			}
			return eState;
		}
		/// <summary>
		/// Pone el estado en la propiedad de estado, añadiéndola si no está.
		/// </summary>
		public static void RedefineVersionedElement(ref cProperty[] aProps, eVersionStates eState)
		{
			int i = cProperty.IndexOfProperty(STATE_FDID, aProps);
			if (i != -1) { aProps[i].Value = (int)eState; return; }
			ArrayList aNewProps = (aProps != null) ? new ArrayList(aProps) : new ArrayList();
			aNewProps.Add(new cProperty(STATE_FDID, ePropertyTypes.Integer, (int)eState));
			aProps = (cProperty[])aNewProps.ToArray(typeof(cProperty));
		}
		#endregion

		#region Catálogo de versiones
		private static string GetParentName(IDbConnection oDbConnection, string sName)
		{
			IDbCommand oCommand = oDbConnection.CreateCommand();
			try
			{
				oCommand.CommandText = "SELECT ParentName FROM [" + VERSIONS_TABLE + "] WHERE Name=?;";
				IDataParameter oParam = AdoHelper.CreateParameter(oCommand, "name", typeof(string));
				oParam.Value = sName; oCommand.Parameters.Add(oParam);
				object oValue = oCommand.ExecuteScalar();
				return (oValue == null || oValue is DBNull) ? null : oValue.ToString();
			}
			finally { oCommand.Dispose(); }
		}
		private static ArrayList GetChildNames(IDbConnection oDbConnection, string sName)
		{
			ArrayList aChilds = new ArrayList();
			IDbCommand oCommand = oDbConnection.CreateCommand();
			try
			{
				oCommand.CommandText = "SELECT Name FROM [" + VERSIONS_TABLE + "] WHERE ParentName=?;";
				IDataParameter oParam = AdoHelper.CreateParameter(oCommand, "name", typeof(string));
				oParam.Value = sName; oCommand.Parameters.Add(oParam);
				IDataReader oReader = oCommand.ExecuteReader();
				while (oReader.Read()) aChilds.Add(oReader.GetValue(0).ToString());
				oReader.Close();
			}
			finally { oCommand.Dispose(); }
			return aChilds;
		}
		/// <summary>
		/// La ruta completa ("base/v1/v2") de una tabla, siguiendo a sus padres.
		/// </summary>
		private static string GetVersionPath(IDbConnection oDbConnection, string sName)
		{
			string sPath = sName, sParent = sName;
			for (int i = 0; i < 256 && (sParent = GetParentName(oDbConnection, sParent)) != null; i++) sPath = sParent + "/" + sPath;
			return sPath;
		}
		/// <summary>
		/// La tabla (por su ruta) y las versiones hijas de ella (con bRecursive, también sus descendientes).
		/// </summary>
		public static string[] AvailableVersions(IDbConnection oDbConnection, string sTableName, bool bRecursive)
		{
			ArrayList aVersions = new ArrayList();
			string sName = sTableName.Substring(sTableName.Replace('\\', '/').LastIndexOf('/') + 1);
			try
			{
				string sPath = GetVersionPath(oDbConnection, sName);
				aVersions.Add(sPath);
				AddChildVersions(oDbConnection, sName, sPath, bRecursive, aVersions);
			}
			catch (Exception) { if (aVersions.Count == 0) aVersions.Add(sTableName); }
			return (string[])aVersions.ToArray(typeof(string));
		}
		private static void AddChildVersions(IDbConnection oDbConnection, string sName, string sPath, bool bRecursive, ArrayList aVersions)
		{
			foreach (string sChild in GetChildNames(oDbConnection, sName))
			{
				aVersions.Add(sPath + "/" + sChild);
				if (bRecursive) AddChildVersions(oDbConnection, sChild, sPath + "/" + sChild, true, aVersions);
			}
		}
		/// <summary>
		/// Cambia en la lista los nombres de las tablas que son versiones por su ruta completa.
		/// Sin catálogo de versiones, la lista queda como está.
		/// </summary>
		public static void RedefineFeaturesByVersions(IDbConnection oDbConnection, ArrayList pLookUps)
		{
			try
			{
				if (!AdoHelper.HasTableName(oDbConnection, VERSIONS_TABLE)) return;
				for (int i = 0; i < pLookUps.Count; i++) pLookUps[i] = GetVersionPath(oDbConnection, pLookUps[i].ToString());
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Crea las tablas de la ruta que aún no existen: la base a partir de oSeedRecordset, y cada
		/// versión con la definición de su padre más la columna de estado, registrándola en el catálogo.
		/// </summary>
		public static bool CreateVersionedRecordset(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
		{
			string[] aNames = IGisRecordset.ExtractTableName(sSourceName.Replace('\\', '/')).Split('/');
			IGisRecordset oParent = null;
			try
			{
				for (int i = 0; i < aNames.GetLength(0); i++)
				{
					string sOneSource = IGisRecordset.ReplaceTableName(sSourceName, aNames[i]);
					cGmdbFileIO oFile = IGisRecordset.RcstOfSource(sOneSource) as cGmdbFileIO;
					if (i == 0) oFile.Create(sOneSource, oSeedRecordset, oUserParameters);
					else
					{
						cFieldsDef oFields = new cFieldsDef(oParent.GetTableDef());
						if (oFields[STATE_FDID] == null) oFields.Add(new cFieldDef(STATE_FDID, ePropertyTypes.Integer));
						oFile.Create(sOneSource, IGisRecordset.MakeRecordsetDef(oParent.GetShapeType(), oFields), oUserParameters);
						RegisterVersion(oFile.DbConnection, aNames[i], aNames[i - 1]);
					}
					if (oParent != null) oParent.Close();
					oParent = oFile;
				}
			}
			finally { if (oParent != null) oParent.Close(); }
			return true;
		}
		private static void RegisterVersion(IDbConnection oDbConnection, string sName, string sParentName)
		{
			IDbCommand oCommand = oDbConnection.CreateCommand();
			try
			{
				if (!AdoHelper.HasTableName(oDbConnection, VERSIONS_TABLE))
				{
					oCommand.CommandText = "CREATE TABLE [" + VERSIONS_TABLE + "] (Name VARCHAR(255), ParentName VARCHAR(255));";
					oCommand.ExecuteNonQuery();
				}
				if (GetParentName(oDbConnection, sName) != null) return;
				oCommand.CommandText = "INSERT INTO [" + VERSIONS_TABLE + "] (Name, ParentName) VALUES (?, ?);";
				IDataParameter oParam = AdoHelper.CreateParameter(oCommand, "name", typeof(string));
				oParam.Value = sName; oCommand.Parameters.Add(oParam);
				oParam = AdoHelper.CreateParameter(oCommand, "parent", typeof(string));
				oParam.Value = sParentName; oCommand.Parameters.Add(oParam);
				oCommand.ExecuteNonQuery();
			}
			finally { oCommand.Dispose(); }
		}
		#endregion
	}
}
