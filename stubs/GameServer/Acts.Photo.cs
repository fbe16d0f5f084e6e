// Stand-in for the game's server (not rebuilt): the album's photo (TakePhotoUI, the friends' photo
// view): 851 a player's photo [[name, note, open to all 1/0]] or [] when none, 852 the first photo
// and 854 a new one in its place (its name given back; the picture itself is not kept), 853 a
// download (nothing to send), 855 the photo's note, 856 the photo deleted. Kept in memory.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		class PhotoRec { public string Name, Note = ""; public bool OpenToAll = true; }

		// Role id → its photo.
		static readonly Dictionary<int, PhotoRec> photos = new Dictionary<int, PhotoRec>();
		static int nextPhoto = 1;

		static readonly bool photoActs = Register((r, sid) =>
		{
			if (RoleOf(sid) == null) return Fail(SessionLost);
			int id = r.Int();
			return Ok(photos.TryGetValue(id, out var p) ? new JsonArray(new JsonArray(p.Name, p.Note, p.OpenToAll ? 1 : 0)) : new JsonArray());
		}, 851) && Register((r, sid) =>
		{
			// 852: picture length, picture, -  /  854: 0, picture length, picture
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			if (photos.ContainsKey(me.Id)) return Fail("已有照片，请更新照片");
			if (r.Int() <= 0) return Fail("照片为空");
			photos[me.Id] = new PhotoRec { Name = me.Id + "_" + nextPhoto++ };
			return Ok(photos[me.Id].Name);
		}, 852) && Register((r, sid) =>
		{
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			r.Byte();
			if (!photos.TryGetValue(me.Id, out var p)) return Fail("请先上传照片");
			if (r.Int() <= 0) return Fail("照片为空");
			p.Name = me.Id + "_" + nextPhoto++;
			return Ok(p.Name);
		}, 854) && Register((r, sid) => RoleOf(sid) == null ? Fail(SessionLost) : Ok(""), 853) && Register((r, sid) =>
		{
			// 855: 0, the note (at most 60 characters, as the client checks)
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			r.Byte();
			string note = r.Utf();
			if (!photos.TryGetValue(me.Id, out var p)) return Fail("请先上传照片");
			if (note.Length == 0 || note.Length > 60) return Fail("描述需为1到60个字");
			p.Note = note;
			return Ok("");
		}, 855) && Register((r, sid) =>
		{
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			return photos.Remove(me.Id) ? Ok("") : Fail("没有可删除的照片");
		}, 856);
	}
}
