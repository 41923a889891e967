/*
 * Combines IFont with IDisposable and ICloneable, and adds a read-only unsigned Flags value.
 */
using System;

namespace PELTELOR.ElreVia.FPlot
{
    public interface IFont2:IFont, IDisposable, ICloneable 
    {
        uint Flags
        {
            get;
        }
        
    }    
}
