/*
 * Exposes bitmap images embedded in the assembly's resources as static, read-only properties, each
 * fetched by its own string key. All lookups go through one shared ResourceManager that is built
 * on first use and then reused, so the first property read of any kind also creates it. The shared
 * Culture value is passed to every lookup and decides which culture's resources are consulted. No
 * instance state is involved, so callers use the static members directly.
 */
namespace LORVETEC.Controls.Editor.Extensions.Properties
{
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Resources
	{
		/// <summary>
		/// Cached manager, null until the ResourceManager property is first read; nothing resets it
		/// afterwards.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;
		/// <summary>
		/// Culture handed to every GetObject call; while it stays null, ResourceManager falls back
		/// to the current thread's UI culture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		/// <summary>
		/// The constructor does nothing, because every member is static and instances carry no
		/// data.
		/// </summary>
		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Lazy creation: the manager is built only on the first read and then returned
				// from the field on every later read.
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must match the embedded resource name compiled into this same
					// assembly, or later lookups throw MissingManifestResourceException. If two
					// threads read this at once, each may build a manager; the later assignment
					// stays, and both read the same embedded data.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LORVETEC.Controls.Editor.Extensions.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				// Returns null until some caller assigns a culture.
				return resourceCulture;
			}
			set
			{
				// A new value applies to every later bitmap read through any property, since all
				// of them pass resourceCulture; bitmaps fetched earlier keep their image.
				resourceCulture = value;
			}
		}

		internal static global::System.Drawing.Bitmap tbConfigLayers
		{
			get
			{
				// Reading ResourceManager here creates the manager if needed. GetObject returns
				// null when no entry has this key in the chosen culture or its fallbacks, and the
				// cast below then yields null rather than throwing.
				object obj = ResourceManager.GetObject("tbConfigLayers", resourceCulture);
				// The direct cast throws InvalidCastException if the stored object under this key
				// is not a Bitmap.
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbConfigRaster
		{
			get
			{
				// The key string must equal the resource entry name exactly; renaming only the
				// property or only the entry breaks the lookup, which then yields null.
				object obj = ResourceManager.GetObject("tbConfigRaster", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbExit
		{
			get
			{
				object obj = ResourceManager.GetObject("tbExit", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbExtensions
		{
			get
			{
				object obj = ResourceManager.GetObject("tbExtensions", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbGeneralTools
		{
			get
			{
				object obj = ResourceManager.GetObject("tbGeneralTools", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbGotoXY
		{
			get
			{
				object obj = ResourceManager.GetObject("tbGotoXY", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbHelp
		{
			get
			{
				object obj = ResourceManager.GetObject("tbHelp", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbHelper
		{
			get
			{
				object obj = ResourceManager.GetObject("tbHelper", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbIdentifyPNT
		{
			get
			{
				object obj = ResourceManager.GetObject("tbIdentifyPNT", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbIdentifyRCT
		{
			get
			{
				object obj = ResourceManager.GetObject("tbIdentifyRCT", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbLocationWND
		{
			get
			{
				// Each read performs a fresh GetObject call with the current culture, so changing
				// Culture between reads can give different images.
				object obj = ResourceManager.GetObject("tbLocationWND", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbMeasureLNS
		{
			get
			{
				object obj = ResourceManager.GetObject("tbMeasureLNS", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbMeasurePNT
		{
			get
			{
				object obj = ResourceManager.GetObject("tbMeasurePNT", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbMeasurePOL
		{
			get
			{
				object obj = ResourceManager.GetObject("tbMeasurePOL", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbPreview
		{
			get
			{
				object obj = ResourceManager.GetObject("tbPreview", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbPrint
		{
			get
			{
				object obj = ResourceManager.GetObject("tbPrint", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbRefresh
		{
			get
			{
				// Same null-on-missing and cast rules as the other properties; callers that draw
				// the result should expect a null when the entry is absent.
				object obj = ResourceManager.GetObject("tbRefresh", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbRestoreDoc
		{
			get
			{
				object obj = ResourceManager.GetObject("tbRestoreDoc", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbSearch
		{
			get
			{
				object obj = ResourceManager.GetObject("tbSearch", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbSelectorWND
		{
			get
			{
				object obj = ResourceManager.GetObject("tbSelectorWND", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbShowLayers
		{
			get
			{
				object obj = ResourceManager.GetObject("tbShowLayers", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbShowRaster
		{
			get
			{
				object obj = ResourceManager.GetObject("tbShowRaster", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbZoomAll
		{
			get
			{
				object obj = ResourceManager.GetObject("tbZoomAll", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbZoomFly
		{
			get
			{
				object obj = ResourceManager.GetObject("tbZoomFly", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbZoomIn
		{
			get
			{
				object obj = ResourceManager.GetObject("tbZoomIn", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbZoomNext
		{
			get
			{
				object obj = ResourceManager.GetObject("tbZoomNext", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbZoomOut
		{
			get
			{
				object obj = ResourceManager.GetObject("tbZoomOut", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbZoomPan
		{
			get
			{
				object obj = ResourceManager.GetObject("tbZoomPan", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbZoomPrev
		{
			get
			{
				object obj = ResourceManager.GetObject("tbZoomPrev", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap tbZoomWnd
		{
			get
			{
				// Last entry follows the same pattern, so a new image needs only a property whose
				// key matches a new resource entry of Bitmap type.
				object obj = ResourceManager.GetObject("tbZoomWnd", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
	}
}
