// Stand-ins for the publisher's promo/consent service (TelbetorPromo) and a device dialog (NativePopups): they log.
using UnityEngine;

public static class TelbetorPromo
{
	public static bool gdprOptin, countryGdpr;

	public static void InitTelbetor() { Debug.Log("Telbetor: init"); }
	public static bool IsTelbetorGdprOptin() { return gdprOptin; }
	public static bool IsTelbetorCountryGdpr() { return countryGdpr; }
	public static void OpenTelbetorGdprWindow() { Debug.Log("Telbetor: GDPR window opened"); }
	public static void RequestTelbetorPromo() { Debug.Log("Telbetor: promo requested"); }
	public static void FetchTelbetorSquare() { Debug.Log("Telbetor: square fetched"); }
	public static void RemoveTelbetorSquare() { Debug.Log("Telbetor: square removed"); }
}

public static class NativePopups
{
	public static void ShowMessagePopup(string title, string message) { Debug.Log("Popup: " + title + " - " + message); }
}
