using System;


namespace Kalender1.Utilities
{
    /// <summary>
    /// A validation is done in a property setter, calling receiving the method below. 
    /// <para>ParamCount ==1 </para>
    /// <para>First Parameter is string</para> 
    /// <para>Return type must be bool</para> 
    /// </summary>
    /// <param name="inputStr"></param>
    public delegate Boolean CheckActionEH(string inputStr);
}
