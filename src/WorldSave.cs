/*
 * Persists height-map and chunk data in an iBoxDB store under a worldSave folder named by the
 * caller, next to the data folder. init must run first: it opens the store, ensures the HeightMap
 * and Chunks tables keyed by "key", and creates one shared MemoryStream with its writer and
 * reader. Each save serializes into that stream, LZ4-compresses it through the static scratch
 * buffers, and stores a length prefix plus the compressed block under a coordinate key. Each load
 * reverses these steps. All calls share these static buffers, so they cannot overlap.
 */
using System;
using System.IO;
using UnityEngine;
using iBoxDB.LocalServer;
using LZ4;

public class WorldSave
{
	/// <summary>
	/// The two 8 MiB scratch buffers hold the uncompressed and compressed forms, and the height
	/// map's 1,048,833 uncompressed bytes fit with room to spare.
	/// </summary>
	private static byte[] encodedBuf = new byte[0x800000];
	private static byte[] decodedBuf = new byte[0x800000];

	public const int SaveVersion = 0x74;

	private static DB server;
	private static AutoBox db;
	
	private static MemoryStream buf;
	private static BinaryWriter bw;
	private static BinaryReader br;

	public static void init(string name){
		var dir = Application.dataPath+"/../worldSave/"+name+"/";
		if(!Directory.Exists(dir)) Directory.CreateDirectory(dir);
		server = new DB(dir);

		server.GetConfig().EnsureTable<WorldSaveRecord>("HeightMap", "key");

		server.GetConfig().EnsureTable<WorldSaveRecord>("Chunks", "key");

		db = server.Open();  

		buf = new MemoryStream(0x100000); //contains UNCOMPRESSED DATA
		bw = new BinaryWriter(buf);
		br = new BinaryReader(buf);
	}

	public static void saveHeightMap(WorldHeightChunk whc){
		buf.SetLength(0);

		bw.Write(whc.generated);
		// 65536 entries of 16 bytes each (two ints and four shorts), plus the leading bool and 256
		// trailing bools, give 1,048,833 bytes. Climate values are scaled by 32767, so 0.5 becomes
		// 16383 and reads back as about 0.49998.
		for(int i = 0; i < 16*16*16*16; i++){
			bw.Write(whc.topBlocks[i]);
			bw.Write(whc.biomeData[i].height);
			bw.Write((short)(whc.biomeData[i].humidity*32767));
			bw.Write((short)(whc.biomeData[i].temperature*32767));
			bw.Write((short)(whc.biomeData[i].magic*32767));
			bw.Write((short)(whc.biomeData[i].evil*32767));
		}
		for(int i = 0; i < 16*16; i++){
			bw.Write(whc.generatedChunks[i]);
		}

		buf.Position = 0;
		int len = (int)buf.Length;
		buf.Read(decodedBuf, 0, len);
		int bytesWritten = LZ4Codec.Encode(
			decodedBuf, 0, len,
			encodedBuf, 0, encodedBuf.Length);

		buf.SetLength(0);
		bw.Write(len);
		bw.Write(encodedBuf,0, bytesWritten);	

		db.Replace<WorldSaveRecord>("HeightMap", new WorldSaveRecord(whc.pos.x+"_"+whc.pos.y, buf));
	}

	public static bool loadHeightMap(WorldHeightChunk whc){
		buf.SetLength(0);

		// Keys are "x_y" here and "x_y_z" for chunks, matching the save methods.
		var wsr = db.Get<WorldSaveRecord>("HeightMap", whc.pos.x+"_"+whc.pos.y);
		if(wsr == null) return false;
		wsr.ms.Seek(0, SeekOrigin.Begin);
		wsr.ms.WriteTo(buf);

		buf.Position = 0;
		int len = br.ReadInt32();
		buf.Read(encodedBuf, 0, ((int)buf.Length)-4);
		LZ4Codec.Decode(
			encodedBuf, 0, (int)buf.Length-4,
			decodedBuf, 0, len, true);
		buf.SetLength(0);
		buf.Write(decodedBuf,0,len);
		
		buf.Position = 0;

		whc.generated = br.ReadBoolean();
		for(int i = 0; i < 16*16*16*16; i++){
			whc.topBlocks[i] = br.ReadInt32();
			whc.biomeData[i].height = br.ReadInt32();
			whc.biomeData[i].humidity = br.ReadInt16()/32767f;
			whc.biomeData[i].temperature = br.ReadInt16()/32767f;
			whc.biomeData[i].magic = br.ReadInt16()/32767f;
			whc.biomeData[i].evil = br.ReadInt16()/32767f;
		}
		for(int i = 0; i < 16*16; i++){
			whc.generatedChunks[i] = br.ReadBoolean();
		}

		return true;
	}

	public static void saveChunk(Chunk c){
		buf.SetLength(0);

		bw.Write(c.generated);
		bw.Write(c.lighted);
		// All ids are written before all data values, and loadChunk reads them back in the same
		// order.
		for(int i = 0; i < 16*16*16; i++) bw.Write(c.blocks[i].id);
		for(int i = 0; i < 16*16*16; i++) bw.Write(c.blocks[i].data);
		buf.Position = 0;
		int length = (int)buf.Length;
		buf.Read(decodedBuf, 0, length);
		int bytesWritten = LZ4Codec.Encode(
			decodedBuf, 0, length,
			encodedBuf, 0, encodedBuf.Length);
		
		buf.SetLength(0);
		// A ushort prefix is enough here: 2 bools plus 4096 ids and 4096 data values of 2 bytes
		// each come to 16386 bytes.
		bw.Write((ushort)length);
		bw.Write(encodedBuf,0, bytesWritten);

		db.Replace<WorldSaveRecord>("Chunks", new WorldSaveRecord(c.pos.x+"_"+c.pos.y+"_"+c.pos.z, buf));
	}

	public static bool loadChunk(Chunk c){
		buf.SetLength(0);

		var wsr = db.Get<WorldSaveRecord>("Chunks", c.pos.x+"_"+c.pos.y+"_"+c.pos.z);
		if(wsr == null) return false;
		wsr.ms.Seek(0, SeekOrigin.Begin);
		wsr.ms.WriteTo(buf);

		buf.Position = 0;
		int len = br.ReadUInt16();
		buf.Read(encodedBuf, 0, (int)(buf.Length-2));
		LZ4Codec.Decode(
			encodedBuf, 0, (int)(buf.Length-2),	
			decodedBuf, 0, len, true);

		buf.SetLength(0);
		buf.Write(decodedBuf,0,len);

		buf.Position = 0;
		c.generated = br.ReadBoolean();
		c.lighted = br.ReadBoolean();
		for(int i = 0; i < 16*16*16; i++) c.blocks[i].id = br.ReadUInt16();
		for(int i = 0; i < 16*16*16; i++) c.blocks[i].data = br.ReadUInt16();

		return true;
	}

	public static void freeFileHandlesPlease(){
		server.Close();
	}
}
