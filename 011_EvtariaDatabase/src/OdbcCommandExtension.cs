/*
 * Copies an OdbcCommand so its text can be rewritten without touching the original. The copy takes
 * the connection reference, the command text and the command type, and rebuilds each parameter
 * with the same name, type, size, direction, nullability, precision, scale, source mapping and
 * value. It is a plain static method, called as OdbcCommandExtension.Clone(cmd).
 */
using System.Data;
using System.Data.Odbc;

namespace Evtaria.Database
{
	public static class OdbcCommandExtension
	{
        public static OdbcCommand Clone(OdbcCommand commandThis)
        {
            var result = new OdbcCommand();

            // The copy shares the same connection object. CommandTimeout and Transaction are not
            // copied, so they keep OdbcCommand defaults.
            result.Connection = commandThis.Connection;
            result.CommandText = commandThis.CommandText;
            result.CommandType = commandThis.CommandType;

            foreach (OdbcParameter param in commandThis.Parameters)
            {
                result.Parameters.Add(new OdbcParameter(
                    param.ParameterName, 
                    param.OdbcType, 
                    param.Size, 
                    param.Direction, 
                    param.IsNullable, 
                    param.Precision, 
                    param.Scale, 
                    param.SourceColumn, 
                    param.SourceVersion, 
                    param.Value));
            }

            return result;
        }
    }
}
