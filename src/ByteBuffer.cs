/*
 * Stores named byte blocks back to back in one growable in-memory array, with a list of name,
 * start and length records pointing into it. Initialize allocates Size megabytes once. AddBytes
 * appends a block, growing the array in steps of _expandSize megabytes. GetBytes copies a block
 * out. RemoveBytes rebuilds the array without the block and shifts the records of later blocks
 * down. Before Initialize, every operation does nothing or returns null, false or 0, and SetSize
 * only takes effect before it.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/* Description:
 * 
 * This class manages image bytes being able to create as hereby many cache spaces as user needs
 * It is also able to remove from memory pointing to the cache bytes segment that could also be represented as an object
 */

[StructLayout(LayoutKind.Sequential)]
public class BufferByteObject
{
    public string name;
    public int startIndex;
    public int length;

    public BufferByteObject(string name)
    {
        this.name = name;
    }

    public BufferByteObject(string name,int startIndex,int length) :this(name)
    {
        this.startIndex = startIndex;
        this.length = length;
    }
}

[StructLayout(LayoutKind.Sequential)]
public static class ByteBuffer
{
    /// <summary>
    /// Null until Initialize. Blocks sit contiguously from index 0 up to currentEndIndex, with
    /// spare capacity after that.
    /// </summary>
    static byte[] buffer;
    static List<BufferByteObject> bufferedObjects;
    /// <summary>
    /// Next free offset. It equals the total length of stored blocks, because removal compacts the
    /// array.
    /// </summary>
    static int currentEndIndex;

    static int _size;
    public static int Size { get { return _size; } private set { _size = value; } }

    /// <summary>
    /// Growth step in megabytes used by ExpandBufferInternal. It is 25 unless ExpandBuffer swaps it
    /// for a single call.
    /// </summary>
    static int _expandSize;

    public static bool _isInited;

    static ByteBuffer()
    {
        bufferedObjects = new List<BufferByteObject>();
        _size = 100;
        _expandSize = 25;
        _isInited = false;
    }

    public static float UsedPercent
    {
        get
        {
            if (!_isInited)
                return 0f;
            // Measured against the current array length, which grows on expand and shrinks on
            // remove; for example, 10 MB stored in a 100 MB buffer gives 10.
            return (currentEndIndex / (float)buffer.Length) * 100f;
        }
    }

    public static float FreePercent
    {
        get
        {
            return 100-UsedPercent;
        }
    }

    public static void SetSize(int size)
    {
        // Size is in megabytes and is fixed once Initialize has allocated the array.
        if (_isInited)
            return;
        Size = size;
    }

    public static void Initialize()
    {
        if (_isInited)
            return;
        _isInited = true;

        buffer = new byte[Size * 1024 * 1024];
    }

    public static void AddBytes(string fileName,byte[] bytes)
    {
        if (!_isInited)
            return;
        if (bytes == null || bytes.Length < 1)
            return;

        // Each pass grows the array by _expandSize MB; for example, with 95 MB used of 100 MB, a
        // 40 MB file needs one 25 MB step, to 125 MB.
        while(currentEndIndex+bytes.Length>buffer.Length)//buffer limit reached
        {
            ExpandBufferInternal();
        }

        // A repeated name adds a second record, but lookups find the first one added.
        BufferByteObject bufferedByteObj =new BufferByteObject(fileName,currentEndIndex,bytes.Length);
        bufferedObjects.Add(bufferedByteObj);

        System.Array.Copy(bytes, 0, buffer, currentEndIndex, bytes.Length);
        currentEndIndex += bytes.Length;
    }

    public static bool HasBytes(string fileName)
    {
        if (!_isInited)
            return false;
        BufferByteObject bufferedByteObj = GetBufferByteObject(fileName);

        return bufferedByteObj != null && bufferedByteObj.length > 0;
       
    }

    public static byte[] GetBytes(string fileName,bool autoAddIfNotExists=false)
    {
        if (!_isInited)
            return null;
        BufferByteObject bufferedByteObj=GetBufferByteObject(fileName);

        if (bufferedByteObj == null || bufferedByteObj.length == 0)
        {
            if (autoAddIfNotExists)
            {
                // If the file is missing or unreadable, ReadFile gives null, AddBytes stores
                // nothing, and the retry without auto-add returns null.
                AddBytes(fileName,ReadFile(fileName));
                return GetBytes(fileName);
            }
            else
            {
                return null;
            }

        }

        byte[] bytes = new byte[bufferedByteObj.length];

        System.Array.Copy(buffer, bufferedByteObj.startIndex, bytes, 0, bufferedByteObj.length);

        return bytes;
    }

    public static void RemoveBytes(string fileName)
    {
        if (!_isInited)
            return;
        BufferByteObject bufferedByteObj = GetBufferByteObject(fileName);

        if (bufferedByteObj == null || bufferedByteObj.length == 0)
            return;

        // Trace: in a 10-byte buffer with a block at index 3 of length 4, bytes 0-2 and 7-9 are
        // kept, giving a 6-byte array. Capacity therefore shrinks by the removed length.
        byte[] bytes1 = new byte[bufferedByteObj.startIndex];
        System.Array.Copy(buffer, 0, bytes1, 0, bytes1.Length);//we get the first half

        byte[] bytes2 = new byte[buffer.Length - bufferedByteObj.startIndex - bufferedByteObj.length];//we get the second half from the beginning end centering the allocation
        System.Array.Copy(buffer, bufferedByteObj.startIndex+bufferedByteObj.length, bytes2, 0, bytes2.Length);

        buffer = bytes1.Concat(bytes2).ToArray();

        currentEndIndex -= bufferedByteObj.length;
        bufferedObjects.Remove(bufferedByteObj);

        // Blocks stored after the removed one move down by its length, so their records keep
        // pointing at their own bytes.
        foreach (BufferByteObject obj in bufferedObjects)
        {
            if (obj.startIndex > bufferedByteObj.startIndex)
                obj.startIndex -= bufferedByteObj.length;
        }
    }

    static BufferByteObject GetBufferByteObject(string fileName)
    {
        return bufferedObjects.Find(x => x.name == fileName);
    }

    public static void ExpandBuffer(int increment)
    {
        // Swaps in the given megabyte step for one expansion, then restores the previous step.
        int incrementPast = _expandSize;

        _expandSize = increment;

        ExpandBufferInternal();

        _expandSize = incrementPast;
    }

    static void ExpandBufferInternal()
    {
        if (!_isInited)
            return;
        System.Array.Resize(ref buffer, buffer.Length + (_expandSize * 1024 * 1024));
    }

    static byte[] ReadFile(string fileName)
    {
        // Any read error, including a missing file, yields null instead of throwing.
        try
        {
            if(File.Exists(fileName))
            {
                byte[] bytes = File.ReadAllBytes(fileName);
                return bytes;
            }
            return null;
        }
        catch
        {
            return null;
        }
    }
}
