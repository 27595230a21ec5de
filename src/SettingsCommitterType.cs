using System.Xml.Serialization;

/// <summary>
/// Whether settings are sent as an update or pulled from the configurator
/// </summary>
public enum SettingsCommitterType
{
    /// <summary>
    /// Commit is the first member, so default(SettingsCommitterType) is Commit.
    /// </summary>
    Commit,
    Retrieve
}
