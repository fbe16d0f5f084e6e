// Stand-in for the game's server (not rebuilt): a role's photo (TakePhotoUI, SocialContactUI): 851 a
// role's album, 852 the first photo uploaded, 854 the photo replaced, 855 its caption, 856 the photo
// deleted, answered from the request and data/photo.json (the caption's length, the largest
// picture). Each role's photo (its picture, name, caption and whether non-friends may see it) is kept
// in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PhotoData => Data.Of("photo.json");

		class PhotoRec
		{
			public byte[] Picture;
			public string Name, Note = "";
			public int AllowNotFriend = 1;
		}

		static readonly Dictionary<int, PhotoRec> rolePhotos = new Dictionary<int, PhotoRec>();
		static int nextPhoto = 1;

		/// <summary>The picture of an upload (int length, the bytes); null when it is empty or too large.</summary>
		static byte[] PictureOf(WireReader r)
		{
			int length = r.Int();
			if (length <= 0 || length > (int)PhotoData["maxBytes"]) return null;
			return Enumerable.Range(0, length).Select(_ => (byte)r.Byte()).ToArray();
		}

		/// <summary>A new name for the role's picture (the client adds ".jpg", and "s.jpg" for the thumbnail).</summary>
		static string PhotoName(RoleRec role) => role.Id + "_" + nextPhoto++;

		// 851 (int role id): [[name, caption, non-friends may see 0/1]], or [] when the role has no photo.
		// 852 (picture, a text): the first photo; answer: its name. 854 (byte 0, picture): the photo replaced; answer: its new name.
		// 855 (byte 0, caption): the photo's caption. 856 (byte 0): the photo deleted.
		static readonly bool photoActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out _)) return Fail(SessionLost);
			int id = r.Int();
			if (!rolePhotos.TryGetValue(id, out var photo)) return Ok(new JsonArray());
			return Ok(new JsonArray(new JsonArray(photo.Name, photo.Note, photo.AllowNotFriend)));
		}, 851)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (rolePhotos.ContainsKey(role.Id)) return Fail("你已有照片，请替换");
			byte[] picture = PictureOf(r);
			if (picture == null) return Fail("照片无效或过大");
			var photo = rolePhotos[role.Id] = new PhotoRec { Picture = picture, Name = PhotoName(role) };
			return Ok(photo.Name);
		}, 852)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			r.Byte();
			if (!rolePhotos.TryGetValue(role.Id, out var photo)) return Fail("你还没有照片");
			byte[] picture = PictureOf(r);
			if (picture == null) return Fail("照片无效或过大");
			photo.Picture = picture;
			photo.Name = PhotoName(role);
			return Ok(photo.Name);
		}, 854)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			r.Byte();
			string note = r.Utf();
			if (!rolePhotos.TryGetValue(role.Id, out var photo)) return Fail("请先上传照片");
			if (note.Length == 0) return Fail("请输入描述内容！");
			if (note.Length > (int)PhotoData["maxNote"]) return Fail("描述内容过长！");
			photo.Note = note;
			return Ok("");
		}, 855)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			r.Byte();
			return rolePhotos.Remove(role.Id) ? Ok("") : Fail("你还没有照片");
		}, 856);
	}
}
