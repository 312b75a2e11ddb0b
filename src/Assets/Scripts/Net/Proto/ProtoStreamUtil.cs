/*
 * Serializes DynamicObj values to and from a flat binary layout described by an array of
 * ProtoStructArr.PPA descriptors, each giving a field name and a type code. write walks the
 * descriptors in order and appends each value's bytes to an ArrayList. read walks the same
 * descriptors in the same order to take values back from a BinaryReader, so both sides must use
 * one descriptor array. A descriptor with a nested list is encoded as a count in the descriptor's
 * own integer type, followed by each element encoded recursively with the nested descriptors.
 * Multi-byte numbers go through the Reverse helpers, which flip the host byte order.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class ProtoStreamUtil
{
    #region data types and value sizes

    // data types
    private const int DT_BOOL = 0;
    private const int DT_INT8 = 1;
    private const int DT_UINT8 = 2;
    private const int DT_INT16 = 3;
    private const int DT_UINT16 = 4;
    private const int DT_INT32 = 5;
    private const int DT_UINT32 = 6;
    private const int DT_STRING8 = 7;
    private const int DT_STRING16 = 8;
    private const int DT_TOTAL_NUM = 9;
    private const int DT_BEGIN_IDX = 0;


    // bytes length of date types
    private const int PROTO_ID_BYTE_LENGTH = 4;

    /// <summary>
    /// Byte width per type code, indexed by the DT_ constants; for the two string codes it is the
    /// width of the length prefix, not of the text.
    /// </summary>
    private static int[] BYTES_LENGTH_OF_TYPE = new int[] { 1, 1, 1, 2, 2, 4, 4 , 1, 2};

    #endregion



    /// <summary>
    /// 解析一个protobuf对象
    /// </summary>
    public static DynamicObj read(BinaryReader datas, ProtoStructArr.PPA[] arr, out bool ok)
    {
		// Fields are read in descriptor order and stored by name; on any failure ok is set false
		// and the partly filled obj is returned, so callers must check ok before using it.
		DynamicObj obj = new DynamicObj();
		int argus = arr.Length;
		for (int i = 0; i < argus; ++i)
		{
			ProtoStructArr.PPA ppa = arr[i];

			string name = ppa.name;
			int type = ppa.type;

			if (ppa.list == null) //not a list
			{
				try
				{
					obj[name] = readValueByType(datas, type);
				}
				catch (Exception e)
				{
					SimpleDebug.Assert(false, "proto read error, filed:" + name + " detail:" + e.Message + " \nread:" + obj);
					ok = false;
					return obj;
				}
			}
			else
			{
				// A list's element count is read as an integer of the descriptor's own type, so
				// that type must be an integer code; e.g. with DT_UINT16 a count of 3 takes two
				// bytes, then three elements follow.
				SimpleDebug.Assert(DT_INT8 <= type && type <= DT_UINT32, "proto list len error");
				int size = 0;
				try
				{
					size = Convert.ToInt32(readValueByType(datas, type));
				}
				catch (Exception e)
				{
					SimpleDebug.Assert(false, "proto read error, list filed:" + name + " detail:" + e.Message + " \nread:" + obj);
					ok = false;
					return obj;
				}
				if (size < 0)
				{
					SimpleDebug.Assert(false, "proto read error, list filed:" + name + " invalid len:" + size + " \nread:" + obj);
					ok = false;
					return obj;
				}
				List<DynamicObj> list = new List<DynamicObj>();
				for (int j = 0; j < size; ++j)
				{
					DynamicObj v = null;

					try
					{
						// Each element is parsed recursively with the nested descriptors on the
						// same reader, so its bytes must directly follow the previous element's.
						v = read(datas, ppa.list, out ok);
					}
					catch(Exception e)
					{
						SimpleDebug.Assert(false, "proto read error, filed:" + name + " detail:" + e.Message + " \nread:" + obj);
						ok = false;
						return obj;
					}
					
					if (!ok)
					{
						ok = false;
						return obj;
					}
					list.Add(v);
				}
				// List fields come back as a DynamicObj array, while write accepts any
				// ICollection<DynamicObj>.
				obj[name] = list.ToArray();
			}
		}
        ok = true;
        return obj;
    }

    /// <summary>
    /// 编码为protobuf
    /// </summary>
    public static void write(DynamicObj obj, ProtoStructArr.PPA[] arr, ArrayList datas)
    {
        // The walk order must match read's, since the byte stream carries no field names or tags.
        foreach (ProtoStructArr.PPA ppa in arr)
        {
            string name = ppa.name;
            int type = ppa.type;
            object v = obj[name];
			if(ppa.list == null)
			{
				writeValueByType(v, type, name, datas);
			}
			else
			{
				Type vType = v.GetType();
				// List values must be a collection of DynamicObj; the count is written first in
				// the descriptor's type, then each element's fields in sequence.
				ICollection<DynamicObj> list = v as ICollection<DynamicObj>;
				writeValueByType(list.Count, type, name + " list len", datas);
				foreach (DynamicObj one in list)
				{
					write(one, ppa.list, datas);
				}
			}
        }
    }

    #region read write value by type

    /// <summary>
    /// 根据类型读取对象
    /// </summary>
    public static object readValueByType(BinaryReader datas, int type)
    {
        switch (type)
        {
            // Any nonzero byte counts as true.
            case DT_BOOL: return datas.ReadByte() != 0;
            // INT8 keeps a sign bit above a magnitude: a byte of 133 reads as 128 - 133 = -5,
            // matching how writeValueByType stores -5 as 128 + 5.
            case DT_INT8: int v0 = datas.ReadByte(); return v0 >= 0x80 ? 0x80- v0 : v0;
            case DT_UINT8: return datas.ReadByte();
            case DT_INT16: return readInt16Reverse(datas);
            case DT_UINT16: return readUInt16Reverse(datas);
            case DT_INT32: return readInt32Reverse(datas);
            case DT_UINT32: return readUInt32Reverse(datas);
            // Strings are a length prefix (one byte here, two reversed bytes for STRING16)
            // followed by that many UTF-8 bytes; the length counts bytes, not characters.
            case DT_STRING8:
                int len8 = datas.ReadByte();
                byte[] dd = datas.ReadBytes(len8);
                string s0 = System.Text.Encoding.UTF8.GetString(dd);
                return s0;
            case DT_STRING16:
                int len16 = readUInt16Reverse(datas);
                byte[] cc = datas.ReadBytes(len16);
                string v1 = System.Text.Encoding.UTF8.GetString(cc);
                return v1;
            // Unknown codes yield null rather than throwing.
            default: return null;
        }
    }

    /// <summary>
    /// 按照类型编码对象
    /// </summary>
    private static void writeValueByType(object v, int type, string description, ArrayList datas)
    {
        // When a check fails, each branch reports through SimpleDebug.Assert and appends no bytes
        // for that value.
        switch (type)
        {
            case DT_BOOL: 
				if(!(v is Boolean))
				{
					SimpleDebug.Assert(false, description + " is not a bool");
					break;
				}
				byte bv0 = (byte)(((bool)v )? 1 : 0); 
				datas.Add(bv0);
				break;
            case DT_INT8: 
				int a = Convert.ToInt32(v);
				if(a >= 128 || a <= -128)
				{
					SimpleDebug.Assert(false, description + " is not an int-8");
					break;
				}
				byte bv1;
				// Negative values keep the magnitude in the low seven bits and set the high bit:
				// -5 becomes 128 - (-5) = 133.
				if(a < 0)
				{
					bv1 = (byte)(128 - a);
				}
				else
				{
					bv1 = Convert.ToByte(v);
				}
				datas.Add(bv1);
				break;
            case DT_UINT8: 
				int b = Convert.ToInt32(v);
				if(b >= 256 || b < 0)
				{
					SimpleDebug.Assert(false, description + " is not a uint-8");
					break;
				}
                datas.Add(Convert.ToByte(v));
                break;
            case DT_INT16:
                int c = Convert.ToInt32(v);
				if(c >= 0x8000 || c <= -0x8000)
				{
					SimpleDebug.Assert(false, description + " is not an int-16");
					break;
				}
                Int16 i16v = Convert.ToInt16(v);
                writeInt16Reverse(i16v, datas);
                break;
            case DT_UINT16: 
				int d = Convert.ToInt32(v);
				if(d >= 0x10000 || d < 0)
				{
					SimpleDebug.Assert(false, description + " is not a uint-16");
					break;
				}
				UInt16 ui16v = Convert.ToUInt16(v);
                writeUInt16Reverse(ui16v, datas);
                break;
            case DT_INT32:
                int e = Convert.ToInt32(v);
				if(e >= 0x80000000L || e <= int.MinValue)
				{
					SimpleDebug.Assert(false, description + " is not an int-32");
					break;
				}
                writeInt32Reverse(e, datas);
                break;
            case DT_UINT32: 
				uint f = Convert.ToUInt32(v);
                if(f >= 0x100000000L || f < 0)
				{
					SimpleDebug.Assert(false, description + " is not a uint-32");
					break;
				}
                writeUInt32Reverse(f, datas);
                break;
            case DT_STRING8:
				if((v is string) == false)
				{
					SimpleDebug.Assert(false, description + " is not a string");
					break;
				}
				string stringv8 = (string)v;
                byte[] bytevs8 = System.Text.Encoding.UTF8.GetBytes(stringv8);
                int bytelen8 = bytevs8.Length;
                // The byte length must stay below 255 to fit the one-byte prefix; e.g. a
                // 10-character ASCII string writes 10, then its 10 bytes.
                if (bytelen8 < 0xFF)
                {
					datas.Add((byte)bytelen8);
					datas.AddRange(bytevs8);
                }
				else
				{
					SimpleDebug.Assert(false, "length of " + description + " is over 255");
				}
                break;
            case DT_STRING16:
				if((v is string) == false)
				{
					SimpleDebug.Assert(false, description + " is not a string");
					break;
				}
				string stringv = (string)v;
                byte[] bytevs = System.Text.Encoding.UTF8.GetBytes(stringv);
                int bytelen = bytevs.Length;
                // The byte length must stay below 65535 to fit the two-byte prefix, which is
                // written with the same reversed order as UINT16 values.
                if (bytelen < 0xFFFF)
                {
                    writeUInt16Reverse((UInt16)bytelen, datas);
                    datas.AddRange(bytevs);
                }
				else
				{
					SimpleDebug.Assert(false, "length of " + description + " is over 65536");
				}
                break;
            default: 
				SimpleDebug.Assert(false, "non-existent value: " + description); break;
        }
    }

    public static void writeInt32Reverse(int v, ArrayList buffer)
    {
        // BitConverter follows host byte order, so reversing gives big-endian output on a
        // little-endian host; each write helper must pair with the matching read helper for values
        // to round-trip.
        byte[] bytes = BitConverter.GetBytes(v);
        Array.Reverse(bytes);
        buffer.AddRange(bytes);
    }
    public static void writeInt16Reverse(Int16 v, ArrayList buffer)
    {
        byte[] bytes = BitConverter.GetBytes(v);
        Array.Reverse(bytes);
        buffer.AddRange(bytes);
    }
    public static void writeUInt32Reverse(UInt32 v, ArrayList buffer)
    {
        byte[] bytes = BitConverter.GetBytes(v);
        Array.Reverse(bytes);
        buffer.AddRange(bytes);
    }
    public static void writeUInt16Reverse(UInt16 v, ArrayList buffer)
    {
        byte[] bytes = BitConverter.GetBytes(v);
        Array.Reverse(bytes);
        buffer.AddRange(bytes);
    }
    public static Int16 readInt16Reverse(BinaryReader buffer)
    {
        // The read helpers reverse in the same way, turning the reversed wire bytes back into a
        // host value.
        byte[] bytes = BitConverter.GetBytes(buffer.ReadInt16());
        Array.Reverse(bytes);
        return BitConverter.ToInt16(bytes, 0);
    }
    public static UInt16 readUInt16Reverse(BinaryReader buffer)
    {
        byte[] bytes = BitConverter.GetBytes(buffer.ReadUInt16());
        Array.Reverse(bytes);
        return BitConverter.ToUInt16(bytes, 0);
    }
    public static int readInt32Reverse(BinaryReader buffer)
    {
        byte[] bytes = BitConverter.GetBytes(buffer.ReadInt32());
        Array.Reverse(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }
    public static UInt32 readUInt32Reverse(BinaryReader buffer)
    {
        byte[] bytes = BitConverter.GetBytes(buffer.ReadUInt32());
        Array.Reverse(bytes);
        return BitConverter.ToUInt32(bytes, 0);
    }

    #endregion

}
