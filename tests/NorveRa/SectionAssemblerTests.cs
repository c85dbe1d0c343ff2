/*
 * Builds one PAT section of 60 programs, splits it into transport packets on PID 0, and feeds them
 * to SectionAssembler. The test checks that the rebuilt section decodes to all 60 programs with
 * SiDecoder, and that flipping one bit leaves no section at all.
 */
using System;
using System.Collections.Generic;
using NorveRa.MPEG2SI;
using NUnit.Framework;

namespace Tests.NorveRa {
	[TestFixture]
	public class SectionAssemblerTests {
		/// <summary>
		/// A PAT of 60 programs (more than one packet holds), in transport packets on PID 0.
		/// </summary>
		private static List<byte[]> PatPackets() {
			// Table id 0, two length bytes filled in below, transport stream id 0x1004, version
			// byte 0xC1, then section numbers 0 and 0.
			List<byte> section = new List<byte> { 0x00, 0, 0, 0x10, 0x04, 0xC1, 0, 0 };
			for (int program = 1; program <= 60; program++)
				section.AddRange(new byte[] { 0, (byte)program, 0xE1, (byte)program });
			// Section length counts the bytes after the first three plus the 4-byte CRC: 8 + 240
			// bytes, minus 3, plus 4, gives 249.
			int length = section.Count - 3 + 4;
			// 0xB0 sets the syntax indicator and reserved bits, and the low four bits carry the
			// top of the length.
			section[1] = (byte)(0xB0 | (length >> 8));
			section[2] = (byte)length;
			uint crc = Crc32.Compute(section.ToArray(), 0, section.Count);
			section.AddRange(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });

			// A zero pointer field means the section starts right after it, giving 253 bytes in
			// all: 184 in the first packet and 69 in the second, padded with 0xFF.
			section.Insert(0, 0);
			List<byte[]> packets = new List<byte[]>();
			for (int offset = 0, counter = 0; offset < section.Count; offset += 184, counter++) {
				byte[] packet = new byte[188];
				for (int i = 4; i < 188; i++)
					packet[i] = offset + i - 4 < section.Count ? section[offset + i - 4] : (byte)0xFF;
				packet[0] = 0x47;
				// The payload-unit-start bit is set only on the first packet, and byte 2 stays
				// zero, so the PID is 0.
				packet[1] = (byte)(offset == 0 ? 0x40 : 0x00);
				// 0x10 marks a payload-only packet, and the continuity counter increments per
				// packet.
				packet[3] = (byte)(0x10 | counter);
				packets.Add(packet);
			}
			return packets;
		}

		private static List<Section> Assemble(List<byte[]> packets) {
			List<Section> sections = new List<Section>();
			SectionAssembler assembler = new SectionAssembler(sections.Add, 0);
			foreach (byte[] packet in packets)
				assembler.ReceivePacket(packet, packet.Length);
			return sections;
		}

		[Test]
		public void ASectionAcrossPacketsIsRebuiltAndRejectedOnceCorrupt() {
			List<Section> sections = Assemble(PatPackets());
			Assert.That(sections.Count, Is.EqualTo(1));
			Dictionary<int, short> programs = new Dictionary<int, short>();
			SiDecoder.ReadPat(sections[0], programs);
			Assert.That(programs.Count, Is.EqualTo(60));
			Assert.That(programs[60], Is.EqualTo(0x100 + 60));

			List<byte[]> corrupt = PatPackets();
			// Payload byte 16 of the second packet is section byte 199, inside the program loop,
			// so the CRC no longer matches.
			corrupt[1][20] ^= 0x01;
			Assert.That(Assemble(corrupt), Is.Empty);
		}
	}
}
