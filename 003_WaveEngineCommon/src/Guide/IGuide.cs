using System;

namespace WaveEngine.Common.Guide
{
	/// <summary>
	/// Platform guide: trial mode, web browser, market place and system dialogs.
	/// </summary>
	public interface IGuide
	{
		/// <summary>
		/// Gets a value indicating whether the application runs as a trial.
		/// </summary>
		bool IsTrialMode { get; }

		/// <summary>
		/// Gets a value indicating whether a guide dialog is shown.
		/// </summary>
		bool IsVisible { get; }

		/// <summary>
		/// Gets or sets a value indicating whether trial mode is simulated.
		/// </summary>
		bool SimulateTrialMode { get; set; }

		/// <summary>
		/// Opens the web browser at the address.
		/// </summary>
		void ShowWebBrowser(Uri url);

		/// <summary>
		/// Opens the market place page of the application.
		/// </summary>
		void ShowMarketplace(string appId);

		/// <summary>
		/// Starts asking the user for a text.
		/// </summary>
		IAsyncResult BeginShowKeyboardInput(string title, string text, string defaultText, AsyncCallback callback, object state);

		/// <summary>
		/// Gets the text the user typed.
		/// </summary>
		string EndShowKeyboardInput(IAsyncResult result);

		/// <summary>
		/// Shows a message box.
		/// </summary>
		bool ShowMessageBox(string title, string text);
	}
}
