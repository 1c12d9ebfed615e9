/*
 * Gives page-level manager classes shared, process-wide instances of a message converter, another
 * converter and a database helper. These are held in static fields, so every BaseManager subclass
 * and every request uses the same objects. The database helper is created lazily from
 * configuration on first access, and a setter can replace it for everyone.
 */
using System.Configuration;
using Evtaria.Database;

namespace Evtaria.Web.UI
{
    public class BaseManager
    {
        /// <summary>
        /// Static and created when the class is first used, so a single converter instance serves
        /// all callers at the same time.
        /// </summary>
        static private MessageConverter m_msgConverter = new MessageConverter();
        static protected MessageConverter MsgConverter
        {
            get { return(m_msgConverter); }
        }

        static private TicketConverter m_ticketConverter = new TicketConverter();
        static protected TicketConverter AlertConverter
        {
            get { return(m_ticketConverter); }
        }

        static private DatabaseHelper m_Database = null;
        protected static DatabaseHelper Database
        {
            get 
            {
                // Lazy creation is not locked, so two requests arriving together can each build a
                // helper, and the last assignment wins.
                if (m_Database == null)
                {
                    m_Database = new DatabaseHelper();
                    ConnectionStringSettings connectionStringSettings = ConfigurationManager.ConnectionStrings["ConnectionStringMMXSPODBC"];
                    // If the named connection string is missing from configuration, the helper is
                    // kept with whatever ConnectionString it starts with.
                    if (connectionStringSettings != null) 
                    {
                        m_Database.ConnectionString = connectionStringSettings.ConnectionString;
                    }
                }
                return(m_Database); 
            }
            set 
            { 
                // Assigning null makes the next read rebuild the helper from configuration.
                m_Database = value; 
            }
        }

        public BaseManager()
        {
        }
    }
}
