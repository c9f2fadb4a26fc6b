// Working replacement for the configuration classes of Westwind.Utilities (not served here).
using System.IO;
using Newtonsoft.Json;

namespace Westwind.Utilities.Configuration;

/// <summary>
/// Settings object that loads and saves itself through the provider a subclass creates.
/// </summary>
public abstract class AppConfiguration
{
    private IConfigurationProvider _provider;

    /// <summary>
    /// Loads the stored settings over the defaults.
    /// </summary>
    public void Initialize()
    {
        _provider = OnCreateDefaultProvider(null, null);
        _provider.Read(this);
    }

    public bool Write() => _provider.Write(this);

    protected abstract IConfigurationProvider OnCreateDefaultProvider(string sectionName, object configData);
}

public interface IConfigurationProvider
{
    bool Read(AppConfiguration config);
    bool Write(AppConfiguration config);
}

/// <summary>
/// Keeps settings as JSON in JsonConfigurationFile. A missing file leaves the defaults.
/// </summary>
public class JsonFileConfigurationProvider<T> : IConfigurationProvider where T : AppConfiguration
{
    public string JsonConfigurationFile { get; set; }

    // Lists are replaced on load, not appended to, so defaults are not duplicated.
    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        Formatting = Formatting.Indented
    };

    public bool Read(AppConfiguration config)
    {
        if (!File.Exists(JsonConfigurationFile))
            return false;

        JsonConvert.PopulateObject(File.ReadAllText(JsonConfigurationFile), config, Settings);
        return true;
    }

    public bool Write(AppConfiguration config)
    {
        File.WriteAllText(JsonConfigurationFile, JsonConvert.SerializeObject(config, Settings));
        return true;
    }
}
