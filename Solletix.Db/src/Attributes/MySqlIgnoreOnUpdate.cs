using System;

namespace Solletix.Db.Attributes
{
    /// <summary>
    /// Schnittstelle: IMysqlTable
    /// Symbolisiert die der Wert bei einem Update ignoriert wird.
    /// </summary>
    public class MySqlIgnoreOnUpdate : Attribute  
    {      
    }
}
