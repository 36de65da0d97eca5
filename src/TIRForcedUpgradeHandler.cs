/*
 * Supplies the forced-upgrade dialog. Each text property asks LocalizationManager for a keyed
 * string and falls back to English, while the URL is a fixed link.
 */
using UnityEngine;
using MelriLor.PCubed.AppIntegration;

public class TIRForcedUpgradeHandler : ForceUpgradeHandler
{
	public const string ForceUpgradeLink = "http://l.upgrade-link.example/play/TIR";

	public override string Title
	{
		get
		{
			string defaultTitle = "Upgrade Required";
			// The lookup runs on every get, so the text follows whichever language is current at
			// that time.
			return LocalizationManager.Instance.GetLocalizedText( "Dialog_Force_Update_Title", defaultTitle );
		}
	}
	
	public override string Body
	{
		get
		{
			string defaultBody = "You must upgrade this app to a new version.";
			return LocalizationManager.Instance.GetLocalizedText( "Dialog_Force_Update_Body", defaultBody );
		}
	}
	
	public override string Button
	{
		get
		{
			string defaultButton = "Proceed";
			return LocalizationManager.Instance.GetLocalizedText( "Dialog_Force_Update_Button", defaultButton );
		}
	}
	
	public override string URL
	{
		get	{ return ForceUpgradeLink; }
	}
}
