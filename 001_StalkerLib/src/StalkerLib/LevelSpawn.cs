/*
 * Loads every top-level chunk of a spawn file as one entity and can write all of them to a text
 * file, one numbered section each. Read must run before Export, because Export walks the list that
 * Read creates.
 */
using System.Collections.Generic;
using System.IO;
using StalkerLib.Entity;

namespace StalkerLib {
	public class LevelSpawn {

		private List<cse_abstract> _objects;

		public void Read(string file) {

			this._objects = new List<cse_abstract>();
			using ChunkedFile f = new ChunkedFile(file);
			while(true) {
				Chunk c = f.OpenChunk();
				if(c == null) break;
				Packet p = new Packet(f.Reader);
				p.r_begin();
				// Only the section name is read here, to pick the entity type; the packet is then
				// rewound so SpawnRead parses it from byte 0.
				string section = p.skip_sz();
				p.r_seek(0);
				cse_abstract item = EntityFactory.Factory.CreateEntity(section);
				item.SpawnRead(p);
				this._objects.Add(item);
				f.CloseChunk();
			}
		}

		public void Export(string file) {
			using(StreamWriter w = new StreamWriter(new FileStream(file, FileMode.Create))) {
				int i = 0;
				foreach(cse_abstract item in this._objects) {
					// Sections are numbered from 0 in load order.
					w.WriteLine("[{0}]",i);
					item.Export(w);
					w.WriteLine();
					i++;
				}
			}
		}
	}
}
