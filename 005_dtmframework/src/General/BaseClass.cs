/*
 * Base class for disposable helpers that carry an optional tracer. Dispose() calls the subclass's
 * Dispose(true) once and suppresses the finalizer only if that call returns true. It marks the
 * object disposed either way. The finalizer calls Dispose(false).
 */
using System;
using CWGenericBase;
using System.Runtime.InteropServices;

namespace SELBERO.DTM.General
{
    [ComVisible(false)]
    public abstract class BaseClass : IDisposable
    {
        private CWTracer m_Tracer;
        private bool m_Disposed = false;


        protected abstract bool Dispose( bool disposing );


        public BaseClass(CWTracer tracer)
	    {
		    this.m_Tracer = tracer;
    	} 
        ~BaseClass()
        {
            this.Dispose(false);
        }
        
        public void Dispose()
        {
            if ( ! this.m_Disposed ) 
            {
                if ( this.Dispose(true) ) GC.SuppressFinalize(this);
                this.m_Disposed = true;
            }
        }
        public bool IsDisposed
        {
            get 
            {
                return this.m_Disposed;
            }
        }
        protected CWTracer Tracer
        {
            get 
            {
                return this.m_Tracer;
            }
        }

    }
}
