/*
 * Wraps a RemoteJobParameter entity and reads its name, type, options and reference ID through the
 * linked action parameter and its definition parameter. The value itself lives on the job
 * parameter entity and is the only field this class writes. The raw string value can be parsed to
 * an int or an enum on demand.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using System;

namespace Evtaria.Modules.EA.RemoteActions
{
    public class JobParameter
    {
        public JobParameter(RemoteJobParameter entity)
        {
            Entity = entity;
        }

        public RemoteJobParameter Entity { get; private set; }

        public string Name
        {
            get { return Entity.RemoteActionParameter.RemoteActionDefinitionParameter.Name; }
        }

        public string Value
        {
            get { return Entity.Value; }
            internal set { Entity.Value = value; }
        }

        public int GetIntValue()
        {
            // int.Parse throws FormatException for non-numeric text and ArgumentNullException when
            // Value is null.
            return int.Parse(Value);
        }

        public T GetEnumValue<T>() where T : struct
        {
            // default(T) is passed as the fallback value when the text does not parse as T.
            return EnumHelper.ParseToEnum<T>(Value, true, default(T));
        }

        #region Database View Properties

        public string DisplayName
        {
            get
            {
                // A display name set on the action parameter overrides the one from the parameter
                // definition; a null or empty override falls through to the definition's name.
                if (!string.IsNullOrEmpty(Entity.RemoteActionParameter.DisplayName))
                    return Entity.RemoteActionParameter.DisplayName;
                return Entity.RemoteActionParameter.RemoteActionDefinitionParameter.DisplayName;
            }
        }

        public RemoteParameterTypes Type
        {
            get { return Entity.RemoteActionParameter.ParameterType; }
        }

        public int ActionParameterOptions
        {
            get { return Entity.RemoteActionParameter.Options.GetValueOrDefault(); }
        }

        public int ParameterDefinitionOptions
        {
            get { return Entity.RemoteActionParameter.RemoteActionDefinitionParameter.Options.GetValueOrDefault(); }
        }

        public string ParameterDefinitionReferenceID
        {
            get { return Entity.RemoteActionParameter.RemoteActionDefinitionParameter.ReferenceID; }
        }


        #endregion
    }
}
