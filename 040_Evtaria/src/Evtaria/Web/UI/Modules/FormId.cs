/*
 * Identifies a form by parent id, id, service id and type name; the type name defaults to the
 * runtime class's full name.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Web.UI.Modules
{
    [Serializable]
    public class FormId
    {
        private string m_strFormType;

        public Nullable<Int32> ParentId { get; set; }

        public Nullable<Int32> Id { get; set; }

        public Nullable<Guid> ServiceId { get; set; }

        public string FormType
        {
            get
            {
                // Computed on the first read unless a value was assigned. An assigned null is
                // recomputed on the next read.
                if (m_strFormType == null)
                {
                    m_strFormType = this.GetType().FullName;
                }

                return m_strFormType;
            }
            set
            {
                m_strFormType = value;
            }
        }
    }
}
