/*
 * Serializes a model to JSON wrapped in a metadata block and reads such files back.
 * CreateJsonStringFromModel records the model's type name, the executing assembly version and the
 * local time; GenerateFile writes that string to disk. ReadFile accepts both the wrapped form,
 * checking the stored model name against TModel, and a plain model with no metadata property.
 * Argument checks throw directly, while failures inside the try blocks are rethrown as a plain
 * Exception carrying only the original message, without the inner exception.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;

namespace ControlSoftware.Models.Helper;

public class ExportImportJsonFileHelperBase<TModel> where TModel : class
{
    public static string CreateJsonStringFromModel(TModel dto, JsonSerializerSettings jsonSerializerSettings = null)
    {
        // Checked before the try block, so this ArgumentNullException reaches the caller
        // unwrapped.
        ArgumentNullException.ThrowIfNull(dto);

        try
        {
            // ModelName is the simple type name without namespace, so ReadFile accepts a file from
            // any type sharing that name.
            var data = new ModelWithMetadata(new ControlSoftwareJsonMetadata
                                            {
                                                ModelName = typeof(TModel).Name,
                                                CsVersion = Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString() ?? string.Empty,
                                                CreationDate = DateTime.Now
                                            },
                                            dto);

            // Null settings mean Newtonsoft.Json defaults; GenerateFile always passes none.
            return JsonConvert.SerializeObject(data, jsonSerializerSettings);
        }
        catch (Exception e)
        {
            throw new Exception($"Error while generating file: {e.Message}");
        }
    }

    public static void GenerateFile(string path, TModel dto)
    {
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentException($"'{nameof(path)}' cannot be null or empty.", nameof(path));
        }

        ArgumentNullException.ThrowIfNull(dto);

        try
        {
            var jsonString = CreateJsonStringFromModel(dto);
            // Overwrites any existing file at the path.
            File.WriteAllText(path, jsonString);
        }
        catch (Exception e)
        {
            // Errors from CreateJsonStringFromModel arrive already wrapped, so their message
            // carries the prefix twice.
            throw new Exception($"Error while generating file: {e.Message}");
        }
    }

    public static TModel ReadFile(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentException($"'{nameof(path)}' cannot be null or empty.", nameof(path));
        }

        // EndsWith here is case-sensitive, so the extension must match the constant's casing
        // exactly.
        if (!path.EndsWith(ExportImportJsonFileHelperBaseConstants.DefaultJsonExtension))
        {
            throw new ArgumentException($"'{nameof(path)}' must be a json file.", nameof(path));
        }

        try
        {
            var json = File.ReadAllText(path);
            // JObject.Parse throws when the root is not a JSON object, so even plain-model files
            // must be objects.
            var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(json);
            TModel result;

            // The wrapped form is detected only by the presence of the metadata property.
            if (jsonObject is not null && jsonObject[ExportImportJsonFileHelperBaseConstants.jsonPropMetadata] is not null)
            {
                var metaData = jsonObject[ExportImportJsonFileHelperBaseConstants.jsonPropMetadata]?.ToObject<ControlSoftwareJsonMetadata>();

                // A metadata value that deserializes to null also fails this comparison and
                // throws.
                if (metaData?.ModelName != typeof(TModel).Name)
                {
                    throw new Exception($"Model in file ({metaData?.ModelName}) is not the same as the expected model ({typeof(TModel).Name}) name!");
                }

                // A missing model property gives a null result rather than an error.
                result = jsonObject[ExportImportJsonFileHelperBaseConstants.jsonPropModel]?.ToObject<TModel>();
            }
            else
            {
                //if no metadata is present, assume that the file contains the plain model
                result = JsonConvert.DeserializeObject<TModel>(json);

            }
            return result;
        }
        catch (Exception e)
        {
            // This also wraps the model-name mismatch thrown above, so its message gains this
            // prefix.
            throw new Exception($"Error while reading file: {e.Message}");
        }
    }

    /// <summary>
    /// Wrapper whose property names come from the same constants ReadFile looks up, keeping written
    /// and read shapes aligned.
    /// </summary>
    public class ModelWithMetadata
    {
        [JsonProperty(ExportImportJsonFileHelperBaseConstants.jsonPropMetadata)]
        public ControlSoftwareJsonMetadata Metadata { get; set; }

        [JsonProperty(ExportImportJsonFileHelperBaseConstants.jsonPropModel)]
        public TModel Model { get; set; }

        public ModelWithMetadata(ControlSoftwareJsonMetadata metadata, TModel model)
        {
            Metadata = metadata;
            Model = model;
        }
    }
}
