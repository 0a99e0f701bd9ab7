/*
 * Builds a readable call stack for logging. Each frame after the first six, up to frame 100,
 * becomes one line, and the walk stops at the first thread-start or execution-context frame.
 * ShowDebugInfo hands the sequence to Debug.Log for a CMSListContent.
 */
using System.Collections.Generic;
using System.Linq;
using UIKit;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Reflection;
using Foundation;
using System.Collections;

namespace Pelvedor
{
	static class DebugUtil
	{
		public static IEnumerable<string> BuildPelveDorStacktrace(int a=0)
		{
			// The method is an iterator, so the stack is captured when enumeration starts, not at
			// the call; the six skipped frames are counted from that point.
			var st = new System.Diagnostics.StackTrace(true);
			var frames = st.GetFrames();
			int max_frames = 100;
			int frames_to_skip=6;
			bool withFile = true;
			
			for (int i = frames_to_skip; 
			     i < max_frames && i < frames.Length; 
			     i++)
			{    
				System.Diagnostics.StackFrame sf = frames[i];
				var method = sf.GetMethod();
				
				if(string.Compare(method.Name, "start", true) == 0 &&

				   (method.DeclaringType.FullName == "System.Threading.ThreadHelper" || 
				 
				 method.DeclaringType.FullName == "System.Threading.IThreadPoolWorkItem") 
				)
					yield break;
				if(string.Compare(method.Name, "ExecutionContextCallback", true)==0)
					yield break;

				if(string.Compare(method.Name, "RunInternal", true) == 0 &&
				   method.DeclaringType.FullName == "System.Threading.SemaphoreSlim")
				{
					yield return "System.Threading.SemaphoreSlim.RunInternal()";
					continue;
				}

				//filter the stacktrace
				var declaring = method.DeclaringType.FullName;
				
				string returnvalue;
				returnvalue = string.Format (
					"TYPE = {0}, CLASS = {1}, METHOD = {2} | {3}, LINE = {4}",
						declaring,
					method.DeclaringType.Name,
						method.Name,
					method.GetParameters().Aggregate(string.Empty,(b,p)=>b+", "+p.ParameterType.Name+" "+p.Name),
					sf.GetFileLineNumber());
				yield return returnvalue;
			}
		}
	
		static internal void ShowDebugInfo(this CMSListContent instance)
		{
			Debug.Log(BuildPelveDorStacktrace());
		}
	}
}
