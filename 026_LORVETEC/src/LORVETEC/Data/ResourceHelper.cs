/*
 * Picks the UI culture from a ".language" file beside the running executable, then finds the
 * assembly's "Strings" resources and serves strings, bitmaps, cursors, icons and raw streams from
 * them. The static constructor runs before any member is used: it applies the saved culture to the
 * current thread, then calls InitResourceHelper to detect the resource prefix.
 * SerializeDefaultCulture writes that file and UnreleaseDefaultCulture deletes it. Only the first
 * successful initialization sets the prefix and manager; every lookup builds its resource name
 * from that prefix.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace LORVETEC.Data
{
  class ResourceHelper
  {
    static ResourceHelper()
    {
      // For an executable "Foo.exe" this is "Foo.exe.language".
      string sFileName = ExecutablePath + ".language";
      if(File.Exists(sFileName))
      {
        try
        {
          TextReader tr = new StreamReader(sFileName, System.Text.Encoding.ASCII);
          string sLanguage = tr.ReadLine();
          // The line is expected to be "key=value". An empty file or a line without '=' throws
          // here, the catch swallows it, and the culture is left unchanged.
          sLanguage = sLanguage.Split('=')[1];
          if(sLanguage != null && sLanguage.Length > 0)
          {
            // Only the thread that triggers the static constructor gets this culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sLanguage);
          }
          tr.Close();
          tr = null;
        }
        catch
        {
        }
      }

      InitResourceHelper();
    }
    
    #region Serialization of current language
    public static void SerializeDefaultCulture()
    {
      string sFileName = ExecutablePath + ".language";      
      System.Globalization.CultureInfo oCultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
      // For Spanish this is "es", so the file holds "DefaultLanguage=es", which the static
      // constructor reads back as new CultureInfo("es").
      string sDefaultLanguage = oCultureInfo.TwoLetterISOLanguageName;
      try
      {
        // The false argument overwrites any existing file rather than appending to it.
        TextWriter w = new StreamWriter(sFileName, false, System.Text.Encoding.ASCII);
        w.WriteLine("DefaultLanguage=" + sDefaultLanguage);
        w.Close();
        w = null;
      }
      catch
      {
      }
    }
    public static void UnreleaseDefaultCulture()
    {
      string sFileName = ExecutablePath + ".language";      
      if(File.Exists(sFileName))
      {
        try
        {
          // deletes the serialized default language
          File.Delete(sFileName);
        }
        catch
        {
        }
      }
    }
    private static string ExecutablePath { get { return Process.GetCurrentProcess().MainModule.FileName; } }
    #endregion

    static ResourceManager m_resourceManager = null;
    static string m_prefixResourceName = null;
    public static void InitResourceHelper(string sPrefixResourceName)
    {
      // Later calls are ignored, so the prefix cannot be changed once a manager exists.
      if(m_resourceManager == null)
      {
        m_prefixResourceName = sPrefixResourceName;
        m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
      }
    }
    public static void InitResourceHelper()
    {
      if(m_resourceManager == null)
      {
        Assembly ThisExecAssembly = typeof(ResourceHelper).Assembly;
        int nIndex;
        string sPrefix = string.Empty;
        foreach(string s in ThisExecAssembly.GetManifestResourceNames())
        {
          // Names containing ".Properties.Resources." are skipped so they cannot supply the
          // prefix.
          if(s.IndexOf(".Properties.Resources.") != -1)
          {
            // excluir recursos de tipo Properties.Resources.Data.resources
            continue;
          }
          if((nIndex = s.IndexOf(".Resources.")) != -1)
          {
            // The first remaining name wins, for example "LORVETEC.Resources.Strings.resources"
            // gives the prefix "LORVETEC".
            sPrefix = s.Substring(0, nIndex);
            break;
          }
        }

        // If no name matches, the manager stays null and IsInitiated returns false.
        if(sPrefix.Length > 0)
        {
          InitResourceHelper(sPrefix);
        }
      }
    }
    public static bool IsInitiated()
    {
      return (m_resourceManager != null);
    }
    public static Bitmap GetBitmap(string sBitmapName)
    {
      Assembly execAssembly = typeof(ResourceHelper).Assembly;
      string sNamespace = m_prefixResourceName + ".Resources.";
      // The name must include its extension, as in prefix + ".Resources." + "Open.bmp".
      return new Bitmap(execAssembly.GetManifestResourceStream(sNamespace + sBitmapName));
    }
    public static System.IO.Stream GetFile(string sResourceFile)
    {
      Assembly execAssembly = typeof(ResourceHelper).Assembly;
      string sNamespace = m_prefixResourceName + ".Resources.";
      return execAssembly.GetManifestResourceStream(sNamespace + sResourceFile);
    }
    public static bool SaveFile(string sResourceFile, string sFileName)
    {
      try
      {
        Stream resource = GetFile(sResourceFile);
        Byte[] file = new Byte[resource.Length];
        // Quotes are stripped so a quoted path from a command line can be used as is.
        sFileName = sFileName.Replace("\"", "");
        // CreateNew throws if the target already exists, so an existing file is never overwritten
        // and false is returned.
        BinaryWriter bw = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
        // The whole resource is read in one call into a buffer sized to its length.
        resource.Read(file, 0, (int) resource.Length);
        bw.Write(file);
        bw.Flush();
        bw.Close();
        return true;
      }
      catch(Exception E)
      {
        string ss = E.Message;
      }
      return false;
    }
    public static Cursor GetCursor(string sCursorName)
    {
      Assembly execAssembly = typeof(ResourceHelper).Assembly;
      string sNamespace = m_prefixResourceName + ".Resources.";
      return new Cursor(execAssembly.GetManifestResourceStream(sNamespace + sCursorName));
    }
    public static Icon GetIcon(string sIconName)
    {
      Assembly execAssembly = typeof(ResourceHelper).Assembly;
      string sNamespace = m_prefixResourceName + ".Resources.";
      return new Icon(execAssembly.GetManifestResourceStream(sNamespace + sIconName));
    }
    public static string GetString(string sStringName)
    {
      // ResourceManager resolves the string with the calling thread's current UI culture at call
      // time.
      return m_resourceManager.GetString(sStringName);
    }
  }
}
