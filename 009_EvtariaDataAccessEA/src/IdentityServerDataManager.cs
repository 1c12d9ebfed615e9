/*
 * Deletes every row of the dbo.Tokens table through raw SQL, with an existence check in
 * sys.objects so the command does nothing when that table is absent.
 */
using System.Linq.Expressions;
using Evtaria.Common.Security;

using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA
{
    public class IdentityServerDataManager : BaseDataManager
    {

        public static void ClearTokens()
        {
            using (var context = GetDataContext())
            {
                var sqlCommand = @"IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[Tokens]') AND type in (N'U'))
                        DELETE FROM [dbo].[Tokens]";

                context.ExecuteCommand(sqlCommand);
            }
        }


    }
}
