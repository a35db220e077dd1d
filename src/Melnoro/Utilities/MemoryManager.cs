/*
 * Reads Windows memory figures through GlobalMemoryStatusEx, reports them in megabytes, and passes
 * a low-memory signal from SendMemoryLow to OnMemoryLow subscribers.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Melnoro.Utilities
{
	public abstract class MemoryManager : MonoBehaviour
	{
		protected static MEMORYSTATUSEX winMemStatus;
		protected static int totalMemory;

		[DllImport("Kernel32.dll", EntryPoint = "GlobalMemoryStatusEx")]
		protected static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX output);

		static MemoryManager()
		{
			// The API needs dwLength set to the struct size before a call; two ints plus seven
			// longs give 4+4+7*8 = 64 bytes.
			winMemStatus.dwLength = 64;
		}

		public static event MemoryLowDelegate OnMemoryLow;

		public static int TotalMemory
		{
			get
			{
				// Zero means not yet read, so the API runs once and the result is cached; e.g.
				// 8589934592 bytes / 1048576 = 8192.
				if (totalMemory == 0)
				{
					GlobalMemoryStatusEx(ref winMemStatus);
					long megabytes = Math.Min(winMemStatus.ullTotalPhys, winMemStatus.ullTotalVirtual);
					megabytes /= 1048576L;
					totalMemory = (int)megabytes;
				}
				return totalMemory;
			}
		}

		public static int FreeMemory
		{
			get
			{
				// Not cached: each read queries again and takes the smaller of physical plus page
				// file and available virtual space.
				GlobalMemoryStatusEx(ref winMemStatus);
				long megabytes = Math.Min(winMemStatus.ullAvailPhys + winMemStatus.ullAvailPageFile, winMemStatus.ullAvailVirtual);
				megabytes /= 1048576L;
				return (int)megabytes;
			}
		}

		public static bool PagingAvailable
		{
			get
			{
				return true;
			}
		}

		public static void SendMemoryLow()
		{
			if (OnMemoryLow != null)
				OnMemoryLow();
		}

		protected struct MEMORYSTATUSEX
		{
			public int dwLength;
			public int dwMemoryLoad;
			public long ullTotalPhys;
			public long ullAvailPhys;
			public long ullTotalPageFile;
			public long ullAvailPageFile;
			public long ullTotalVirtual;
			public long ullAvailVirtual;
			public long ullAvailExtendedVirtual;
		}
	}
}
