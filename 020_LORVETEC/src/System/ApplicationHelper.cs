using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace System
{
	#region ApplicationHelper class

	/// <summary>
	/// A helper class containing static methods for manipulating the application.
	/// </summary>
	internal sealed class ApplicationHelper
	{
		#region public static methods


		/// <summary>
		/// Gets the current process executable path.
		/// </summary>
		/// <value>The executable path of the current process.</value>
		public static string ExecutablePath
		{
			get
			{
				// The program's own file: under Mono the process main module is mono itself.
				return Application.ExecutablePath;
			}
		}


		/// <summary>
		/// Split command line
		/// </summary>
		/// <param name="sCommandLine">Command line to split</param>
		/// <returns>String array containing each argument</returns>
		public static string[] GetCommandLineArgs(string sCommandLine)
		{
			if (sCommandLine != null && sCommandLine.Length > 0)
			{
				// The command line is split on both quotes and spaces. A quote character starts or
				// ends a quoted argument, and spaces inside it are joined back together.
				string[] pArgs = sCommandLine.Split('\"', ' ');
				ArrayList pNewArgs = new ArrayList(pArgs.GetLength(0));

				string sConcatArg = string.Empty;
				bool bConcat = false;
				for (int iCurrArg = 0, iArgsLength = pArgs.GetLength(0), iPosition = 0; iCurrArg < iArgsLength; ++iCurrArg)
				{
					// iPosition follows the original string so the code can check which delimiter
					// ended this piece, then skips past that delimiter.
					iPosition += pArgs[iCurrArg].Length;
					if (iPosition < sCommandLine.Length)
					{
						// A piece ended by a quote either closes the quoted argument, appending
						// its last piece, or opens a new one.
						if (sCommandLine[iPosition++] == '"')
						{
							if (bConcat)
							{
								pNewArgs.Add(sConcatArg + pArgs[iCurrArg]);
								sConcatArg = string.Empty;
								bConcat = false;
							}
							else
							{
								sConcatArg = pArgs[iCurrArg];
								bConcat = true;
							}
						}
						else
						{
							if (bConcat)
							{
								// Inside quotes, each space-delimited piece is appended with one
								// space, so runs of spaces collapse to single spaces.
								sConcatArg = sConcatArg + pArgs[iCurrArg] + " ";
							}
							else if (pArgs[iCurrArg].Length > 0)
							{
								// Empty pieces come from repeated or leading delimiters and are
								// dropped outside quotes.
								pNewArgs.Add(pArgs[iCurrArg]);
							}
						}
					}
					else
					{
						if (bConcat)
						{
							sConcatArg = sConcatArg + pArgs[iCurrArg] + " ";
						}
						else if (pArgs[iCurrArg].Length > 0)
						{
							pNewArgs.Add(pArgs[iCurrArg]);
						}
					}
				}
				// An unterminated quote is still emitted as an argument, including the trailing
				// space appended above.
				if (sConcatArg.Length > 0)
				{
					pNewArgs.Add(sConcatArg);
				}
				return (string[])pNewArgs.ToArray(typeof(string));
			}
			return new string[0];
		}


		/// <summary>
		/// Parses a specifed array of arguments and determines if a specified argument is included. If the argument has a value associated in the form "arg=value", 
		/// it returns it as an output parameter as well.
		/// </summary>
		/// <param name="pCommandItems">Array of parameters</param>
		/// <param name="sName">Argument name</param>
		/// <param name="pValue">Argument value: this parameter must contain a valid address, it is not null!</param>
		/// <returns>True if it has found an "arg=value" or an "arg" in the list of parameters.</returns>
		public static bool GetCommandLineArgument(string[] pCommandItems, string sName, out string pValue)
		{
			if (pCommandItems != null)
			{
				for (int i = 0, iLength = pCommandItems.GetLength(0); i < iLength; ++i)
				{
					// Only items with exactly one '=' are treated as name=value. "a=b=c" is
					// compared whole against the name, so it matches only a name that is literally
					// "a=b=c".
					string[] pValues = pCommandItems[i].Split('=');
					if (pValues.GetLength(0) == 2)
					{
						// Names are compared without regard to case, and the first matching item
						// wins.
						if (string.Compare(sName, pValues[0], true) == 0)
						{
							pValue = pValues[1];
							return true; // found. In this case it has value in the form "arg=value"
						}
					}
					else
					{
						if (string.Compare(sName, pCommandItems[i], true) == 0)
						{
							pValue = string.Empty;
							return true; // found, but with no value. In this case it has value in the form "arg"
						}
					}
				}
			}
			// pValue is always assigned, and is empty when the name is absent or has no value.
			pValue = string.Empty;
			return false; // not found.
		}


		/// <summary>
		/// Parses a specifed array of arguments and determines if a specified argument is included.
		/// </summary>
		/// <param name="pCommandItems">Array of parameters</param>
		/// <param name="sName">Argument name</param>
		/// <returns>True if it has found an "arg=value" or an "arg" in the list of parameters.</returns>
		public static bool GetCommandLineArgument(string[] pCommandItems, string sName)
		{
			string sValue;
			return GetCommandLineArgument(pCommandItems, sName, out sValue);
		}


		/// <summary>
		/// Parses a specifed array of arguments and determines if a specified argument is included. If the argument has a value associated in the form "arg=value", 
		/// it returns it as an output parameter as well.
		/// </summary>
		/// <param name="sCommandLine">Command line where to look up the argument.</param>
		/// <param name="sName">Argument name</param>
		/// <param name="pValue">Argument value: this parameter must contain a valid address, it is not null!</param>
		/// <returns>True if it has found an "arg=value" or an "arg" in the list of parameters.</returns>
		public static bool GetCommandLineArgument(string sCommandLine, string sName, out string pValue)
		{
			string[] pCommandItems = GetCommandLineArgs(sCommandLine);
			return GetCommandLineArgument(pCommandItems, sName, out pValue);
		}


		/// <summary>
		/// Parses a specifed array of arguments and determines if a specified argument is included.
		/// </summary>
		/// <param name="sCommandLine">Command line where to look up the argument.</param>
		/// <param name="sName">Argument name</param>
		/// <returns>True if it has found an "arg=value" or an "arg" in the list of parameters.</returns>
		public static bool GetCommandLineArgument(string sCommandLine, string sName)
		{
			string sValue;
			return GetCommandLineArgument(sCommandLine, sName, out sValue);
		}



		/// <summary>
		/// Parses a specifed array of arguments and determines if a specified equivalent arguments are included. If any of the arguments has a value associated in the form "arg=value", 
		/// it returns it as an output parameter as well. In the case that there are more than one equivalent argument with values this method returns the first value matched.
		/// </summary>
		/// <param name="pCommandItems">Array of parameters</param>
		/// <param name="pEquivalentNames">Equivalent argument names</param>
		/// <param name="pValue">Argument value: this parameter must contain a valid address, it is not null!</param>
		/// <returns>True if it has found an "arg=value" or an "arg" in the list of parameters.</returns>
		public static bool GetCommandLineArgument(string[] pCommandItems, string[] pEquivalentNames, out string pValue)
		{
			if (pCommandItems != null)
			{
				int iCommandItems = 0;
				int iCommandItemsLength = pCommandItems.GetLength(0);
				int iEquivalentNames = 0;
				// A null pEquivalentNames throws here. The outer loop runs over the items, so the
				// earliest item matching any of the names wins, whatever the order of the names.
				int iEquivalentNamesLength = pEquivalentNames.GetLength(0);

				for (; iCommandItems < iCommandItemsLength; ++iCommandItems)
				{
					string[] pValues = pCommandItems[iCommandItems].Split('=');
					for (iEquivalentNames = 0; iEquivalentNames < iEquivalentNamesLength; ++iEquivalentNames)
					{
						if (pValues.GetLength(0) == 2)
						{
							if (string.Compare(pEquivalentNames[iEquivalentNames], pValues[0], true) == 0)
							{
								pValue = pValues[1];
								return true; // found. In this case it has value in the form "arg=value"
							}
						}
						else
						{
							if (string.Compare(pEquivalentNames[iEquivalentNames], pCommandItems[iCommandItems], true) == 0)
							{
								pValue = string.Empty;
								return true; // found, but with no value. In this case it has value in the form "arg"
							}
						}
					}
				}
			}
			pValue = string.Empty;
			return false; // not found.
		}


		/// <summary>
		/// Parses a specifed array of arguments and determines if a specified equivalent arguments are included.
		/// </summary>
		/// <param name="pCommandItems">Array of parameters</param>
		/// <param name="pEquivalentNames">Equivalent argument names</param>
		/// <returns>True if it has found an "arg=value" or an "arg" in the list of parameters.</returns>
		public static bool GetCommandLineArgument(string[] pCommandItems, string[] pEquivalentNames)
		{
			string sValue;
			return GetCommandLineArgument(pCommandItems, pEquivalentNames, out sValue);
		}


		/// <summary>
		/// Parses a specifed array of arguments and determines if a specified argument is included. If the argument has a value associated in the form "arg=value", 
		/// it returns it as an output parameter as well.
		/// </summary>
		/// <param name="sCommandLine">Command line where to look up the argument.</param>
		/// <param name="pEquivalentNames">Equivalent argument names</param>
		/// <param name="pValue">Argument value: this parameter must contain a valid address, it is not null!</param>
		/// <returns>True if it has found an "arg=value" or an "arg" in the list of parameters.</returns>
		public static bool GetCommandLineArgument(string sCommandLine, string[] pEquivalentNames, out string pValue)
		{
			string[] pCommandItems = GetCommandLineArgs(sCommandLine);
			return GetCommandLineArgument(pCommandItems, pEquivalentNames, out pValue);
		}


		/// <summary>
		/// Parses a specifed array of arguments and determines if a specified argument is included.
		/// </summary>
		/// <param name="sCommandLine">Command line where to look up the argument.</param>
		/// <param name="pEquivalentNames">Equivalent argument names</param>
		/// <returns>True if it has found an "arg=value" or an "arg" in the list of parameters.</returns>
		public static bool GetCommandLineArgument(string sCommandLine, string[] pEquivalentNames)
		{
			string sValue;
			return GetCommandLineArgument(sCommandLine, pEquivalentNames, out sValue);
		}


		/// <summary>
		/// Gets the domain name from the logged in user.
		/// </summary>
		/// <value>String containing the logged in username with the domain.</value>
		public static string UserDomainName
		{
			get
			{
				string sUserDomain = Environment.GetEnvironmentVariable("USERDOMAIN");
				// If USERDOMAIN is not set, GetEnvironmentVariable returns null and .Length throws
				// here. When the domain equals the user name, typically a local account, only the
				// user name is returned.
				if (sUserDomain.Length <= 0 || string.Compare(sUserDomain, Environment.UserName, true) == 0)
				{
					return Environment.UserName;
				}
				else
				{
					// Only the domain part is lowercased; the user name keeps its case.
					return sUserDomain.ToLower() + @"\" + Environment.UserName;
				}

			}
		}


		/// <summary>
		/// Adds relative path to the current private path.
		/// </summary>
		/// <param name="pRelativePaths">Relative paths set to append</param>
		/// <returns>Return true if the relative paths were appended successfully.</returns>
		/// <returns>Return false if the relative paths were not appended for some reason.</returns>
		public static bool AppendPrivatePath(string[] pRelativePaths)
		{
			try
			{
				// AppDomain.AppendPrivatePath is obsolete. Paths appended after assemblies have
				// been loaded may not affect probing.
				AppDomain oCurrentAppDomain = AppDomain.CurrentDomain;
				// A null array or null entry throws and is reported as false. Paths appended
				// before the failure stay appended.
				foreach (string sRelativePath in pRelativePaths)
				{
					oCurrentAppDomain.AppendPrivatePath(sRelativePath);
				}
				return true;
			}
			catch (Exception oExc)
			{
				string sMessage = oExc.Message;
				return false;
			}
		}


		/// <summary>
		/// Adds relative path to the current private path.
		/// </summary>
		/// <param name="sRelativePath">Relative path to append</param>
		/// <returns>Return true if the relative path was appended successfully.</returns>
		/// <returns>Return false if the relative path was not appended for some reason.</returns>
		public static bool AppendPrivatePath(string sRelativePath)
		{
			return AppendPrivatePath(new string[] { sRelativePath });
		}


		/// <summary>
		/// Gets the current active form.
		/// </summary>
		/// <returns>The active form, or null if there is none.</returns>
		public static Form GetActiveForm()
		{
			// Form.ActiveForm is null when the application does not own the foreground window.
			return Form.ActiveForm;
		}


		/// <summary>
		/// Gets the current active control in the current active form.
		/// </summary>
		/// <returns>The focused control, or null if there is none.</returns>
		public static Control GetActiveControl()
		{
			Form pForm = Form.ActiveForm;
			if (pForm != null)
				return GetActiveControl(pForm.Controls);
			return null;
		}


		/// <summary>
		/// Recursive method for searching throught all controls of a control.
		/// </summary>
		/// <param name="ctl">Control to search on</param>
		/// <returns>Recursively: the first founded focused control.</returns>
		private static Control GetActiveControl(Control ctl)
		{
			Control oControl = null;
			// Children are searched before the control itself, depth-first, so the deepest focused
			// descendant is returned first.
			foreach (Control subCtl in ctl.Controls)
			{
				if ((oControl = GetActiveControl(subCtl)) != null)
				{
					return oControl;
				}
			}
			if (ctl.Focused == false)
			{
				return null;
			}
			return ctl;
		}


		/// <summary>
		/// Recursive method for searching throught all controls of a controls collections.
		/// </summary>
		/// <param name="ctls">Controls collections to search on</param>
		/// <returns>Recursively: the first founded focused control.</returns>
		private static Control GetActiveControl(Control.ControlCollection ctls)
		{
			Control oControl = null;
			foreach (Control subCtl in ctls)
			{
				if ((oControl = GetActiveControl(subCtl)) != null)
				{
					return oControl;
				}
			}
			return null;
		}
		#endregion
	}

	#endregion
}
