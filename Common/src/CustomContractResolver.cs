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
            var memberList = base.GetSerializableMembers(objectType);
            return memberList;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            if (!property.Writable && member is PropertyInfo pi)
            {
                var hasSetter = pi.GetSetMethod(nonPublic: true) != null;
                property.Writable = hasSetter;
            }

            return property;
        }
    }
}
