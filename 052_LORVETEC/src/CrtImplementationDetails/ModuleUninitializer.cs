/*
 * Runs registered cleanup handlers when the application domain unloads or the process exits. The
 * static constructor creates the single instance, whose constructor subscribes one method to both
 * events. AddHandler prepares each delegate and pushes it onto the stack. At unload the stack is
 * enumerated from the top, so the most recently added handler runs first.
 */
namespace CrtImplementationDetails {
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.ConstrainedExecution;

	internal class ModuleUninitializer : Stack {

		private static object @lock = new object();

		internal static ModuleUninitializer _ModuleUninitializer;

		internal void AddHandler(EventHandler handler) {
			RuntimeHelpers.PrepareDelegate(handler);

			Push(handler);
		}

		private ModuleUninitializer() {
			EventHandler eventHandler = new EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += eventHandler;
			AppDomain.CurrentDomain.ProcessExit += eventHandler;
		}

		[PrePrepareMethod()]
		private void SingletonDomainUnload(object source, EventArgs arguments) {
			IEnumerator enumerator = null;
			try {
				enumerator = this.GetEnumerator();
				while (enumerator.MoveNext()) {
					((EventHandler)(enumerator.Current))(source, arguments);
				}
			}
			finally {
				IDisposable disposable = (enumerator as IDisposable);
				if ((disposable != null)) {
					disposable.Dispose();
				}
			}
		}

		static ModuleUninitializer() {
			_ModuleUninitializer = new ModuleUninitializer();
		}
	}
}
