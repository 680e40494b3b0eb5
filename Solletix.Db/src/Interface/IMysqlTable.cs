namespace Solletix.Db.Interface
{
    /// <summary>
    /// Kennzeichnet eine Klasse, die mit den MySql Attributen auf eine Tabelle abgebildet wird.
    /// </summary>
    public interface IMysqlTable
    {
    }
}
