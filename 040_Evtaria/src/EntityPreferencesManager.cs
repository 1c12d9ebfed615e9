using System;

using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA;
using Evtaria.Web.Security.EnterpriseAlert;


/// <summary>
/// Verwaltung der Einstellung eines Entity-Objekts (Corporate Designs des Profils)
///
/// Die Werte werden im aktuellen Benutzerprofil (Session-Objekt) zwischengespeichert
/// und ansonsten aus dem Feld Entity.Preferences (DB-Einstellungen) gelesen.
/// </summary>
public class EntityPreferencesManager
{
    /// <summary>
    /// Speichert den Wert in Session und in der Datenbank.
    /// </summary>
    /// <param name="preferenceType">Art des Eintrags</param>
    /// <param name="strValue">Wert</param>
    public static void UpdateValueString(EntityPreferenceTypes preferenceType, string strValue)
    {
        MMIdentity identity = MMIdentity.Current;
        // With no signed-in user or no entity on the identity, nothing is saved and nothing
        // signals it.
        if (identity == null || !identity.EntityId.HasValue)
        {
            return;
        }

        UpdateValueString(identity.EntityId.Value, preferenceType, strValue);
    }

    /// <summary>
    /// Speichert den Wert in Session und in der Datenbank.
    /// </summary>
    /// <param name="nEntityID">Interne Entity-ID</param>
    /// <param name="preferenceType">Art des Eintrags</param>
    /// <param name="strValue">Wert</param>
    public static void UpdateValueString(int nEntityID, EntityPreferenceTypes preferenceType, string strValue)
    {
        // This key format must stay identical in both getters, or reads miss what this method
        // cached. Example: entity 12, preference value 3 gives "PREF_12_3".
        string sessionKey = string.Format("PREF_{0}_{1}", nEntityID, (int)preferenceType);
        // The session is written before the database. If the database call throws, this session
        // still sees the new value while others do not.
        System.Web.HttpContext.Current.Session[sessionKey] = strValue;
        EntityPreferencesDataManager.UpdateValueString(nEntityID, preferenceType, strValue);
    }

    /// <summary>
    /// Liefer den string-Wert der Einstellung. Aktuelle Entity
    /// </summary>
    /// <param name="preferenceType">Art des Parameters</param>
    /// <param name="strDefaultValue">Standardwert, falls nicht vorhanden</param>
    public static string GetValueString(EntityPreferenceTypes preferenceType, string strDefaultValue)
    {
        MMIdentity identity = MMIdentity.Current;
        // Without an entity the default is returned without touching the session or the database.
        if (identity == null || !identity.EntityId.HasValue)
        {
            return strDefaultValue;
        }
        return GetValueString(identity.EntityId.Value, preferenceType, strDefaultValue);
    }

    /// <summary>
    /// Liefer den string-Wert der Einstellung.
    /// </summary>
    /// <param name="nEntityID">Entity-ID</param>
    /// <param name="preferenceType">Art des Parameters</param>
    /// <param name="strDefaultValue">Standardwert, falls nicht vorhanden</param>
    public static string GetValueString(int nEntityID, EntityPreferenceTypes preferenceType, string strDefaultValue)
    {
        string sessionKey = string.Format("PREF_{0}_{1}", nEntityID, (int)preferenceType);
        // A cached null counts as a miss, but a cached empty string is returned as is, without the
        // database or the default. GetValueInt treats an empty value as a miss instead.
        string strValue = System.Web.HttpContext.Current.Session[sessionKey] as string;
        if (strValue == null)
        {
            // The result is not put into the session, so every miss reads the database again.
            strValue = EntityPreferencesDataManager.GetValueString(
                nEntityID,
                preferenceType,  
                strDefaultValue);
        }
        return strValue;
    }

    /// <summary>
    /// Liefer den int-Wert der Einstellung. Aktuelle Entity
    /// </summary>
    /// <param name="preferenceType">Art des Parameters</param>
    /// <param name="nDefaultValue">Standardwert, falls nicht vorhanden</param>
    public static int GetValueInt(EntityPreferenceTypes preferenceType, int nDefaultValue)
    {
        MMIdentity identity = MMIdentity.Current;
        if (identity == null || !identity.EntityId.HasValue)
        {
            return nDefaultValue;
        }
        return GetValueInt(identity.EntityId.Value, preferenceType, nDefaultValue);
    }

    /// <summary>
    /// Liefer den int-Wert der Einstellung.
    /// </summary>
    /// <param name="nEntityID">Entity-ID</param>
    /// <param name="preferenceType">Art des Parameters</param>
    /// <param name="nDefaultValue">Standardwert, falls nicht vorhanden</param>
    public static int GetValueInt(int nEntityID, EntityPreferenceTypes preferenceType, int nDefaultValue)
    {
        string sessionKey = string.Format("PREF_{0}_{1}", nEntityID, (int)preferenceType);
        string strValue = System.Web.HttpContext.Current.Session[sessionKey] as string;
        // An empty cached value falls through to the database, so saving "" never shadows the
        // stored value for int reads.
        if (string.IsNullOrEmpty(strValue))
        {
            return EntityPreferencesDataManager.GetValueInt(nEntityID, preferenceType, nDefaultValue);
        }
        // A cached value that is not a number yields nDefaultValue, not the database value.
        return Converter.GetInt(strValue, nDefaultValue);
    }
}
