/*
 * Logs on to the server and loads the employee's rights into shared static fields of
 * TTStorageHelper. Each logon first calls CheckVersion against the server's version endpoint, and
 * only then posts the credentials and stores the returned empid and token. CheckAuth must follow a
 * logon, since it sends the stored empID; it maps the returned configuration onto row order,
 * visibility and authorisation flags. ClearLogonSession resets all of these fields, and
 * CheckLogonSession treats a negative empID or token as no session.
 */
using System;
using System.Linq;
using System.Json;

namespace VelreVo
{
    public static class TTLogonHelper
    {
        /// <summary>
        /// Reads the server address from storage. A server version below minVersion throws with a
        /// localised message before any credentials are sent.
        /// </summary>
        public static void LogOnLorbeZo()
        {
            // Uit de webconfig halen om versie te checken.
            if (CheckVersion(TTWebserviceCallHelper.CallType, TTStorageHelper.GetFromStorage("server")))
            {
                try
                {
                    JsonObject jsObj = null;
                    // Credentials cached in memory take precedence over the stored ones; both are
                    // escaped with EscapeDataString and sent as a form-style body.
                    if (TTStorageHelper.currUsername == null || TTStorageHelper.currPassword == null)
                    {
                        // No logon info cached, use values from storage
                        jsObj = TTHttpHelper.MakeNoLogonJsonHttpRequest(TTWebserviceCallHelper.CallType + TTStorageHelper.GetFromStorage("server") + "/TTLogin?ver=" + TTStorageHelper.version + "&module=" + TTStorageHelper.moduleID, "username=" + Uri.EscapeDataString(TTStorageHelper.GetFromStorage("username")) + "&password=" + Uri.EscapeDataString(TTStorageHelper.GetFromStorage("password")));
                    }
                    else
                    {
                        // Logon info cached, use that
                        jsObj = TTHttpHelper.MakeNoLogonJsonHttpRequest(TTWebserviceCallHelper.CallType + TTStorageHelper.GetFromStorage("server") + "/TTLogin?ver=" + TTStorageHelper.version + "&module=" + TTStorageHelper.moduleID, "username=" + Uri.EscapeDataString(TTStorageHelper.currUsername) + "&password=" + Uri.EscapeDataString(TTStorageHelper.currPassword));
                    }

                    // The casts expect numeric empid and token fields in the reply; the token is
                    // read as a 64-bit value.
                    TTStorageHelper.empID = (int)jsObj["empid"];
                    TTStorageHelper.token = (long)jsObj["token"];
                }
                catch (TTWebServiceException ex)
                {
                    // Rethrown as a new TTWebServiceException carrying only the message;
                    // exceptions of other types pass through uncaught.
                    throw new TTWebServiceException(ex.Message);
                }
            }
            else
            {
                throw new TTWebServiceException(TTLocaleHelper.getLocaleBase("serverSupport_ERROR"));
            }

        }

        /// <summary>
        /// Takes the call type, server and credentials from the caller instead of storage. The
        /// timeout is in seconds and is converted to milliseconds, so 30 becomes 30000.
        /// </summary>
        public static void LogOnLorbeZo(string callType, string server, string username, string password, int timeout)
        {
            if (CheckVersion(callType, server))
            {
                try
                {
                    JsonObject jsObj = TTHttpHelper.MakeNoLogonJsonHttpRequest(callType + server + "/TTLogin?ver=" + TTStorageHelper.version + "&module=" + TTStorageHelper.moduleID, timeout * 1000, "username=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password));
                    TTStorageHelper.empID = (int)jsObj["empid"];
                    TTStorageHelper.token = (long)jsObj["token"];
                }
                catch (TTWebServiceException ex)
                {
                    throw new TTWebServiceException(ex.Message);
                }
            }
            else
            {
                throw new TTWebServiceException(TTLocaleHelper.getLocaleBase("serverSupport_ERROR"));
            }
        }

        // Methode om te checken of de webConfig van de server compatbiel is met deze applicatie.
        public static bool CheckVersion(string calltype, string server)
        {
            // Haalt de versie van de webConfig op van de server.
            JsonObject jsObj = TTHttpHelper.MakeNoLogonJsonHttpRequest(calltype + server + "/TTGetVersion");
             
            // Compatible when the reported version is at least minVersion, so an equal version
            // passes.
            int webConfigVersie = (int)jsObj["version"];

            if (webConfigVersie >= TTStorageHelper.minVersion)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when settingsCheck reports None.
        /// </summary>
        public static void CheckAuth()
        {
            try
            {
                //check if settings exist
                if (TTStorageHelper.settingsCheck() != TTStorageHelper.SettingCheckResult.None)
                {
                    JsonObject jsObj = TTHttpHelper.MakeJsonHttpRequest(TTWebserviceCallHelper.CallType + TTStorageHelper.GetFromStorage("server") + "/TTGetEmpConfig?empID=" + TTStorageHelper.empID);
                    int userUrenMethode = (int)jsObj["urenmethode"];
                    int userDimensieVolgorde = (int)jsObj["dimensievolgorde"];
                    // Only the first element of each options array is used.
                    JsonValue authOpties = jsObj["authopties"][0];
                    JsonValue toonBoekOpties = jsObj["toonboekopties"][0];

                    #region Autorisaties

                    // Rechten
                    // Op basis van de boekmethodeID, boekmethodeDetail1ID en boekmethodeDetail2ID
                    TTStorageHelper.authorizeBookType = (TTStorageHelper.TTBookAuthType)userUrenMethode;

                    // Boekmethode de boekmethode volgorde op gebruikersniveau is leidend hiervoor in
                    switch (userDimensieVolgorde)
                    {
                        // Each case assigns a different order of the row indices 0, 1 and 2; for
                        // value 1 the project row comes first, then customer, then activity.
                        // Unknown values fall back to the order of case 0.
                        case 0:
                            TTStorageHelper.actRow = 0;
                            TTStorageHelper.prjRow = 1;
                            TTStorageHelper.custRow = 2;
                            break;
                        case 1:
                            TTStorageHelper.actRow = 2;
                            TTStorageHelper.prjRow = 0;
                            TTStorageHelper.custRow = 1;
                            break;
                        case 2:
                            TTStorageHelper.actRow = 2;
                            TTStorageHelper.prjRow = 1;
                            TTStorageHelper.custRow = 0;
                            break;
                        case 3:
                            TTStorageHelper.actRow = 1;
                            TTStorageHelper.prjRow = 0;
                            TTStorageHelper.custRow = 2;
                            break;
                        default:
                            TTStorageHelper.actRow = 0;
                            TTStorageHelper.prjRow = 1;
                            TTStorageHelper.custRow = 2;
                            break;
                    }

                    // Rechten uit View halen
                    TTStorageHelper.authorizeBook = ((int)authOpties["boekuren"] != 0 ? true : false);
                    TTStorageHelper.authorizeSignOn = ((int)authOpties["aanmelden"] != 0 ? true : false);
                    TTStorageHelper.authorizeSignOff = ((int)authOpties["afmelden"] != 0 ? true : false);
                    TTStorageHelper.authorizePersonAppoint = ((int)authOpties["persagenda"] != 0 ? true : false);
                    TTStorageHelper.authorizeOtherAppoint = ((int)authOpties["mwagenda"] != 0 ? true : false);
                    // Leave rights come from the top-level object, not from authOpties.
                    TTStorageHelper.authorizeLeave = ((int)jsObj["verlofaanvraag"] != 0 ? true : false);
                    // Read from the same field as authorizeBook, so the two flags are always
                    // equal.
                    TTStorageHelper.authorizeBookingList = ((int)authOpties["boekuren"] != 0 ? true : false);

                    // Checken op tijdsregisratie autorisatie.
                    if (TTStorageHelper.authorizeBook || TTStorageHelper.authorizeSignOn || TTStorageHelper.authorizeSignOff)
                    {
                        // This method only ever sets authorizeTimeRegister and
                        // authorizeAppointment to true; only ClearLogonSession sets them back to
                        // false.
                        TTStorageHelper.authorizeTimeRegister = true;
                    }
                    // Checken op planning autorisatie.
                    if (TTStorageHelper.authorizeOtherAppoint || TTStorageHelper.authorizePersonAppoint)
                    {
                        TTStorageHelper.authorizeAppointment = true;
                    }

                    // Toon autorisaties bepalen
                    TTStorageHelper.prjRowVisible = ((int)toonBoekOpties["proj"] != 0 ? true : false);
                    TTStorageHelper.factHourRowVisible = ((int)toonBoekOpties["fact"] != 0 ? true : false);
                    TTStorageHelper.custRowVisible = ((int)toonBoekOpties["cust"] != 0 ? true : false);
                    // Always hidden after a load.
                    TTStorageHelper.optionalRowVisible = false;

                    #endregion
                }
            }
            catch (TTWebServiceException ex)
            {
                throw new TTWebServiceException(ex.Message);
            }
        }

        // Method used to clear logon variables in storage
        public static void ClearLogonSession()
        {
            // The value -1 makes CheckLogonSession return false, so the next logon run performs a
            // full logon.
            TTStorageHelper.empID = -1;
            TTStorageHelper.token = -1;
            TTStorageHelper.currUsername = null;
            TTStorageHelper.currPassword = null;

            TTStorageHelper.authorizeBook = false;
            TTStorageHelper.authorizeSignOn = false;
            TTStorageHelper.authorizeSignOff = false;
            TTStorageHelper.authorizeAppointment = false;
            TTStorageHelper.authorizeTimeRegister = false;
            TTStorageHelper.authorizePersonAppoint = false;
            TTStorageHelper.authorizeOtherAppoint = false;
            TTStorageHelper.authorizeLeave = false;
            TTStorageHelper.authorizeBookingList = false;
            // Row order returns to the default that CheckAuth uses for case 0.
            TTStorageHelper.actRow = 0;
            TTStorageHelper.prjRow = 1;
            TTStorageHelper.custRow = 2;
            TTStorageHelper.prjRowVisible = false;
            TTStorageHelper.custRowVisible = false;
            TTStorageHelper.factHourRowVisible = false;
            TTStorageHelper.optionalRowVisible = false;

            TTStorageHelper.authorizeBookType = TTStorageHelper.TTBookAuthType.None;
        }

        public static bool CheckLogonSession()
        {
            // Zero counts as valid; only negative values mean there is no session.
            if (TTStorageHelper.empID < 0 || TTStorageHelper.token < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
