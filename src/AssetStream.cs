/*
 * Both static helpers return fixed values: every file name yields offset and length zero, and the
 * APK path is empty.
 */
using System;
using UnityEngine;

public class AssetStream : MonoBehaviour
    {
    public static void GetFileOffsetLength(string fileName, out Int64 offset, out Int64 length)
        {
        
            length = 0;
            offset = 0;
        
        }
    
    public static string GetApkPath()
        {
        
        return String.Empty;
        
        }
    };
