/*
 * Constants for JSON export and import: the default extension, leading dot included, and the
 * property names for the metadata and model sections.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ControlSoftware.Models.Helper;

public static class ExportImportJsonFileHelperBaseConstants
{
    public const string DefaultJsonExtension = ".json";

    // json property names
    public const string jsonPropMetadata = "metadata";
    public const string jsonPropModel = "model";

}
