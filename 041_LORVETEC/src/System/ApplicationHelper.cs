/*
 * Static helpers for the running process: the executable's path, splitting a command line into
 * arguments with double-quoted runs kept whole, looking up plain or name=value arguments, the
 * user's domain-qualified name, and adding probing folders to the current AppDomain. The overloads
 * that take a string call GetCommandLineArgs first and pass the array to the overload that takes
 * an array. The overloads without an out parameter throw the found value away.
 */
using System;

namespace System
{
	/// <summary>
	/// Summary description for ApplicationHelper.
	/// </summary>
	internal sealed class ApplicationHelper
	{
		public static string ExecutablePath
		{
			get
			{
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}

		public static string[] GetCommandLineArgs(string sCommandLine)
		{
			if(sCommandLine == null || sCommandLine.Length <= 0)
				return new string[0];

			// Separa la línea de comandos seleccionando espacios y comillas dobles como separadores:
			char [] pChars = {'"',' '};
			string [] sArgs = sCommandLine.Split(pChars);
			System.Collections.ArrayList pParams = new System.Collections.ArrayList(sArgs.GetLength(0));

			// Unifica los comandos encerrados entre "":
			string sArg = string.Empty;
			bool bInQuote = false;
			for(int i=0, iUpperIndex=sArgs.GetLength(0), iPos=0;i<iUpperIndex;i++)
			{
				// iPos follows the original string: after adding a piece's length it points at the
				// separator that ended the piece, which tells a quote from a space, and the ++
				// steps past it. For a "b c" the pieces are a, empty, b, c and empty, and the
				// result is a and b c.
				iPos += sArgs[i].Length;
				if(iPos < sCommandLine.Length && sCommandLine[iPos++] == '"')
				{
					if(bInQuote)
					{
						pParams.Add(sArg + sArgs[i]);
						sArg = string.Empty;
						bInQuote = false;
					}
					else
					{
						sArg = sArgs[i];
						bInQuote = true;
					}
				}
				else
				{
					if(bInQuote)
					{
						sArg += (sArgs[i] + " ");
					}
					else if(sArgs[i].Length > 0)
					{
						// Outside quotes, the empty pieces left by repeated spaces are dropped.
						pParams.Add(sArgs[i]);
					}
				}
			}

			// An unclosed quote still gives its gathered text, with the trailing space added
			// above.
			if(sArg.Length > 0) pParams.Add(sArg);
			
			return (string[])pParams.ToArray(typeof(string));
		}

		public static bool GetCommandLineArgument(string[] pCommandItems, string sName, out string pValue)
		{
			if(pCommandItems != null)
			{
				for(int i=0, count=pCommandItems.GetLength(0);i<count;i++)
				{
					char [] chToken = {'='};
					string [] pTokens = pCommandItems[i].Split(chToken);

					// An item is read as name=value only when it has exactly one '=', and the name
					// is compared ignoring case. Otherwise the whole item must equal the name and
					// the value is empty. So Mode=Fast searched as mode gives Fast, while a=b=c
					// matches only the name a=b=c.
					if(pTokens.GetLength(0) == 2)
					{
						if(string.Compare(sName, pTokens[0], true) == 0)
						{
							pValue = pTokens[1];
							return true;
						}
					}
					else if(string.Compare(sName, pCommandItems[i], true) == 0)
					{
						pValue = string.Empty;
						return true;
					}
				}
			}
			pValue = string.Empty;
			return false;
		}

		public static bool GetCommandLineArgument(string[] pCommandItems, string sName)
		{
			string sDummyValue;
			return GetCommandLineArgument(pCommandItems, sName, out sDummyValue);
		}

		public static bool GetCommandLineArgument(string sCommandLine, string sName, out string pValue)
		{
			string [] pCommandItems = GetCommandLineArgs(sCommandLine);
			return GetCommandLineArgument(pCommandItems, sName, out pValue);
		}

		public static bool GetCommandLineArgument(string sCommandLine, string sName)
		{
			string sDummyValue;
			return GetCommandLineArgument(sCommandLine, sName, out sDummyValue);
		}

		public static bool GetCommandLineArgument(string[] pCommandItems, string[] pEquivalentNames, out string pValue)
		{
			if(pCommandItems != null)
			{
				for(int i=0, iUpperCountCommands=pCommandItems.GetLength(0), j=0, iUpperCountEquivalents=pEquivalentNames.GetLength(0);
						i < iUpperCountCommands;	i++)
				{
					char [] chToken = {'='};
					string [] pTokens = pCommandItems[i].Split(chToken);

					j=0;
					// Each item is tried against every equivalent name before moving on, so the
					// earliest matching item wins, not the first listed name.
					for(;j<iUpperCountEquivalents;j++)
					{
						if(pTokens.GetLength(0) == 2)
						{
							if(string.Compare(pEquivalentNames[j], pTokens[0], true) == 0)
							{
								pValue = pTokens[1];
								return true;
							}
						}
						else if(string.Compare(pEquivalentNames[j], pCommandItems[i], true) == 0)
						{
							pValue = string.Empty;
							return true;
						}
					}
				}
			}
			pValue = string.Empty;
			return false;
		}

		public static bool GetCommandLineArgument(string[] pCommandItems, string[] pEquivalentNames)
		{
			string sDummyValue;
			return GetCommandLineArgument(pCommandItems, pEquivalentNames, out sDummyValue);
		}

		public static bool GetCommandLineArgument(string sCommandLine, string[] pEquivalentNames, out string pValue)
		{
			string [] pCommandItems = GetCommandLineArgs(sCommandLine);
			return GetCommandLineArgument(pCommandItems, pEquivalentNames, out pValue);
		}

		public static bool GetCommandLineArgument(string sCommandLine, string[] pEquivalentNames)
		{
			string sDummyValue;
			return GetCommandLineArgument(sCommandLine, pEquivalentNames, out sDummyValue);
		}

		public static string UserDomainName
		{
			get
			{	string sDomain = Environment.GetEnvironmentVariable("USERDOMAIN");
				// When USERDOMAIN is non-empty and differs from the user name, ignoring case, this
				// gives the lowercased domain, a backslash and the user name; otherwise it gives
				// the bare user name.
				return (sDomain.Length>0 && string.Compare(sDomain, Environment.UserName, true)!=0)?sDomain.ToLower()+"\\"+Environment.UserName:Environment.UserName;
			}
		}

		public static bool AppendPrivatePath(string[] pRelativePaths)
		{
			// Añade un directorio a la ruta privada
			try
			{
				AppDomain oDomain = AppDomain.CurrentDomain;
				foreach(string sRelativePath in pRelativePaths)
					oDomain.AppendPrivatePath(sRelativePath);

				return true;
			}
			catch(Exception e)
			{
				// Any failure returns false, and paths appended before it are not removed here.
				e.ToString();
				return false;
			}
		}

		public static bool AppendPrivatePath(string sRelativePath)
		{
			string [] pRelativePaths = {sRelativePath};
			return AppendPrivatePath(pRelativePaths);
		}
	}
}
