# Writes the small territory maps shipped with the client (001_Assets/Resources/TerritoryMaps/<district>.map9:
# make_map9.py OUT [district], district 1 by default), version 3 of the format TerritoryMap.Load reads: little-endian
# chunks tag(4 ASCII) size(u32). Every district has the same spots; its number only changes the buildings' seeds.
import struct, sys

def chunk(tag, body):
    return tag.encode() + struct.pack('<I', len(body)) + body

W, D = 3, 3
tiles = [0, 1, 0x4000 | 0, 1, 0x8000 | 0, 0xC000 | 1, 0, 1, 0]
# type, seed, x, z (cm), dx, dz (cm): 7 BASE, 13 CUBOID, 10 ROUNDED, 11 BLOCKY, 12 SKYSCRAPER, 6 RESOURCE, 3 CAMPAIGN,
# 9 SIDEQUEST, 1 BARON
buildings = [
    (7, 11, 0, 0, 200, 200), (13, 12, -300, -300, 120, 80), (10, 13, 300, -300, 150, 150),
    (11, 14, 1024, 0, 160, 200), (12, 15, 1324, -300, 100, 100), (6, 16, 800, 300, 100, 100),
    (3, 17, 2048, 0, 180, 180), (6, 18, 2300, 300, 100, 100),
    (7, 19, 0, 1024, 200, 200), (9, 20, 300, 1324, 120, 120),
    (1, 21, 1024, 1024, 250, 250), (6, 22, 1300, 800, 100, 100),
    (13, 23, 2048, 1024, 200, 100), (11, 24, 2300, 1300, 120, 160),
    (10, 25, 0, 2048, 200, 120), (12, 26, 300, 2300, 140, 140),
]
district = int(sys.argv[2]) if len(sys.argv) > 2 else 1
buildings = [(t, seed + 100 * (district - 1), x, z, dx, dz) for t, seed, x, z, dx, dz in buildings]
polys = [
    (0x8000 | 27, [(900, 1950), (1150, 1950), (1150, 2150), (900, 2150)]),
    (28, [(2000, 2000), (2200, 2000), (2100, 2200)]),
]
# road grid through the tile centres and between them
coords = [-256, 512, 1536, 2304]
verts = [(x, z) for z in coords for x in coords]
n = len(coords)
links = []
for i in range(n * n):
    x, z = i % n, i // n
    links.append([j for j in (i - 1 if x > 0 else -1, i + 1 if x < n - 1 else -1, i - n if z > 0 else -1, i + n if z < n - 1 else -1) if j >= 0])

out = chunk('TTMF', struct.pack('<I', 3) + bytes(12))
out += chunk('TMAP', struct.pack('<HH', W, D) + b''.join(struct.pack('<H', t) for t in tiles))
out += chunk('BLDG', struct.pack('<I', len(buildings)) + b''.join(struct.pack('<BHhhBB', *b) for b in buildings))
out += chunk('POLY', struct.pack('<I', len(polys)) + b''.join(struct.pack('<H', s) + b''.join(struct.pack('<hh', *p) for p in pts) for s, pts in polys))
out += chunk('VERT', struct.pack('<H', len(verts)) + b''.join(struct.pack('<hh', *v) for v in verts))
out += chunk('ISTN', struct.pack('<H', len(links)) + b''.join(struct.pack('<B', len(l)) + b''.join(struct.pack('<H', j) for j in l) for l in links))
open(sys.argv[1] if len(sys.argv) > 1 else '1.map9', 'wb').write(out)
