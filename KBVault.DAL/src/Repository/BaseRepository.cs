/*
 * Gives every repository subclass one shared static NLog logger.
 */
using NLog;

namespace KBVault.DAL.Repository
{
    public class BaseRepository
    {
        protected static Logger Log = LogManager.GetCurrentClassLogger();
    }
}
