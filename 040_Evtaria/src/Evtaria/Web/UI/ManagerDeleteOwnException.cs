using System;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Thrown after a manager's schedule members were saved without the manager himself, whom the
    /// change would have removed.
    /// </summary>
    public class ManagerDeleteOwnException : Exception
    {
    }
}
