using System.Text.Json;
using CECommon.Structures;

namespace CECommon;

/// <summary>
/// Reads the JSON files of the document model. Nothing is encrypted: they are plain JSON.
/// </summary>
public static class Crypto
{
    private static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true };

    public static T DeserializeDocProcess<T>(string path)
    {
        return JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options)!;
    }

    /// <summary>
    /// Takes the path of a document.json.
    /// </summary>
    public static WorkflowDocument DeserializeWorkflowDocument(string path)
    {
        return JsonSerializer.Deserialize<WorkflowDocument>(File.ReadAllText(path), Options)!;
    }
}

/// <summary>
/// Deep copies through a JSON round trip.
/// </summary>
public static class ObjectCopier
{
    public static T Clone<T>(T source)
    {
        return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(source))!;
    }
}
