// Stand-in for TorteBex.Library.ClickOnceHlp, which wraps ClickOnce deployment
// (System.Deployment.Application) that Mono does not have. Its state is set by the caller; with no
// deployment server here, a check for an update always fails.
using System;

namespace TorteBex.Library {
	public enum UpdateCheckingState { None, Checking, Available, Failed }

	public enum UpdateInstallationState { None, Available, Applied, Failed }

	public class ClickOnceHlp {
		public bool IsNetworkDeployed { get; set; }
		public DateTime LastTimeUpdateChecked { get; set; }
		public UpdateCheckingState UpdateCheckingState { get; set; }
		public UpdateInstallationState UpdateInstallationState { get; set; }

		public void CheckForUpdate() {
			LastTimeUpdateChecked = DateTime.Now;
			UpdateCheckingState = UpdateCheckingState.Failed;
		}
	}
}
