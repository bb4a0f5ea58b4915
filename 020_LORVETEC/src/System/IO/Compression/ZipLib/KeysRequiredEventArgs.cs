/*
 * Event data holding a read-only file name and a Key byte array that either constructor can preset
 * and any handler can replace through the setter; the one-argument constructor leaves Key null.
 */
using System;

namespace System.IO.Compression.ZipLib
{
  //------------------------------------------------------------------------------------------------
  public class KeysRequiredEventArgs : EventArgs
  {
    string fileName;
    byte[] key;

    public KeysRequiredEventArgs(string name)
    {
      fileName = name;
    }

    public KeysRequiredEventArgs(string name, byte[] keyValue)
    {
      fileName = name;
      key = keyValue;
    }

    public string FileName
    {
      get { return fileName; }
    }

    public byte[] Key
    {
      get { return key; }
      set { key = value; }
    }
  }
}
