/*
 * Extends Json.NET's default contract resolver so that a property the base marks read-only still
 * gets deserialized when it has a setter at any access level.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Common
{
    public class CustomContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return base.GetSerializableMembers(objectType);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            // Only properties are rechecked; fields and properties without any setter stay as the
            // base left them.
            if (!property.Writable && member is PropertyInfo pi)
            {
                property.Writable = pi.GetSetMethod(nonPublic: true) != null;
            }

            return property;
        }
    }
}
