/*
 * Wraps a COM connection-point container so event sinks can be attached to one of its connection
 * points and later detached. The constructor stores the container, Init looks up the connection
 * point by a fixed interface ID and creates the sink list, and Finalize unadvises each recorded
 * sink cookie and releases the point while locked on this instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
namespace SylaTix
{
	internal sealed partial class _IShell_PreviewFileEvents_EventProvider : _IShell_PreviewFileEvents_Event, IDisposable
	{
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		private void Init()
		{
			System.Guid guid;
			System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp;

			tmp = null;
			byte[] bytes = new byte[16];
			bytes[0] = 222;
			bytes[1] = 196;
			bytes[2] = 74;
			bytes[3] = 129;
			bytes[4] = 18;
			bytes[5] = 0;
			bytes[6] = 228;
			bytes[7] = 74;
			bytes[8] = 130;
			bytes[9] = 29;
			bytes[10] = 186;
			bytes[11] = 19;
			bytes[12] = 68;
			bytes[13] = 28;
			bytes[14] = 206;
			bytes[15] = 160;
			guid = new System.Guid(bytes);
			m_ConnectionPointContainer.FindConnectionPoint(ref guid, out tmp);
			this.m_ConnectionPoint = tmp;
			this.m_aEventSinkHelpers = new ArrayList();
		}
		public _IShell_PreviewFileEvents_EventProvider(object container)
		{
			// The cast throws InvalidCastException when the container does not implement
			// IConnectionPointContainer.
			this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
		}
		public void Finalize()
		{
			lock (this)
			{
				// Because the point is set to null after release, repeat calls (including through
				// Dispose) return here.
				if (m_ConnectionPoint == null)
				{
					return;
				}
				foreach (_IShell_PreviewFileEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
				{
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
				}
				Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
			}
		}
		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}
}
