/*
 * Fetches one alert annotation by its ID, opening a data context from the base manager and
 * disposing it once the lookup returns.
 */
using System.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.Mobile.Annotation
{
    internal class AnnotationDataManager : BaseDataManager
    {
        public static AlertAnnotation GetAnnotationById(int annotationId)
        {
            using (MMEADataContext lobjMMEADataContext = GetDataContext())
            {
                // Returns null when no annotation has this ID; FirstOrDefault runs the query
                // before the context is disposed.
                return lobjMMEADataContext.AlertAnnotations.FirstOrDefault(a => a.ID == annotationId);
            }
        }
    }
}
