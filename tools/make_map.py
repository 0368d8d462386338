"""Writes src/StreamingAssets/Map.bytes, the maps _MapConfig names, in the layout _MapController reads.

File: Int16 entry count; per entry an Int16 path length, the UTF-8 path, an Int32 data length and the data.
Data, a recursive record: UInt16 _MapComponentType, the type's own bytes (Map: Single height; Position, Rotation,
Scale: Single start line, Boolean loop, Int16 keyframe count, per keyframe Single base speed, acceleration, pause,
then the value: Vector2 or Single), local position (Vector2), z angle (Single), local scale (Vector2), Int16 child
count, the children. Little-endian, as BitConverter writes it on the machines the game runs on.
Run: python3 tools/make_map.py
"""
import os
import struct

MAP, FRAISE, FOOD, RECOVER, POSITION, ROTATION, SCALE = range(7)


def node(kind, own=b"", pos=(0, 0), angle=0.0, scale=(1, 1), children=()):
    data = struct.pack("<H", kind) + own + struct.pack("<2ff2f", pos[0], pos[1], angle, scale[0], scale[1])
    return data + struct.pack("<h", len(children)) + b"".join(children)


def piece(kind, x, y):
    return node(kind, pos=(x, y))


def cycle(kind, start, loop, keys, pos=(0, 0), children=()):
    own = struct.pack("<f?h", start, loop, len(keys))
    for speed, acceleration, pause, value in keys:
        own += struct.pack("<3f", speed, acceleration, pause)
        own += struct.pack("<2f", *value) if kind != ROTATION else struct.pack("<f", value)
    return node(kind, own, pos=pos, children=children)


def game_map(height, children):
    return node(MAP, struct.pack("<f", height), children=children)


def row(kind, y, xs):
    return [piece(kind, x, y) for x in xs]


def moving_fraise(y):
    keys = [(1.5, 0, 0.3, (-2.2, y)), (1.5, 0.5, 0.3, (2.2, y))]
    return cycle(POSITION, y, True, keys, pos=(-2.2, y), children=[piece(FRAISE, 0, 0)])


def turning_pair(y):
    keys = [(60, 0, 0, 0.0), (60, 0, 0, 180.0), (60, 0, 0, 360.0)]
    return cycle(ROTATION, y, True, keys, pos=(0, y), children=[piece(FRAISE, 1.3, 0), piece(FRAISE, -1.3, 0)])


def growing_fraise(x, y, loop):
    keys = [(0.8, 0, 0.5, (0.6, 0.6)), (0.8, 0, 0.5, (1.6, 1.6))]
    return cycle(SCALE, y, loop, keys, pos=(x, y), children=[piece(FRAISE, 0, 0)])


MAPS = {
    "Guide/Map1": game_map(10, row(FOOD, 1, [-1, 0, 1]) + row(FOOD, 3, [-2, -1, 0, 1, 2]) + [piece(FRAISE, 2.4, 5)]
                  + row(FOOD, 6, [-2, -1]) + [piece(RECOVER, 0, 8)]),
    "Easy/Map1": game_map(6, row(FOOD, 1, [-2, 0, 2]) + row(FOOD, 3, [-1, 1]) + [piece(FRAISE, 0, 4.5)] + row(FOOD, 5.5, [-2, 2])),
    "Easy/Map2": game_map(6, row(FOOD, 0.5, [-1, 0, 1]) + [moving_fraise(3)] + row(FOOD, 5, [-2, 0, 2])),
    "Easy/Map3": game_map(7, row(FOOD, 1, [-2, 2]) + [turning_pair(3.5), piece(FOOD, 0, 3.5)] + row(FOOD, 6, [-1, 1])),
    "Normal/Map1": game_map(6, row(FRAISE, 1, [-2.4, 2.4]) + row(FOOD, 2, [-1, 0, 1]) + [growing_fraise(0, 4, True)] + row(FOOD, 5.5, [-2, 2])),
    "Normal/Map2": game_map(6, [moving_fraise(1.5)] + row(FOOD, 3, [-2, -1, 1, 2]) + [piece(FRAISE, 0, 4.5), piece(RECOVER, 2, 5.5)]),
    "Normal/Map3": game_map(7, [turning_pair(2)] + row(FOOD, 4, [-2, 0, 2]) + [growing_fraise(-1.5, 6, False)] + [piece(FOOD, 1.5, 6)]),
    "Hard/Map1": game_map(6, [moving_fraise(1), moving_fraise(3.5)] + row(FOOD, 2.2, [-2, 0, 2]) + row(FOOD, 5, [-1, 1])),
    "Hard/Map2": game_map(7, [turning_pair(2.5), growing_fraise(0, 5.5, True)] + row(FOOD, 4, [-2.2, 2.2]) + [piece(RECOVER, -2, 6.5)]),
    "Award/Map1": game_map(6, row(FOOD, 1, [-2, -1, 0, 1, 2]) + row(FOOD, 3, [-2, -1, 0, 1, 2]) + row(FOOD, 5, [-2, -1, 0, 1, 2])),
    "Award/Map2": game_map(6, [piece(RECOVER, 0, 1)] + row(FOOD, 2.5, [-2, -1, 0, 1, 2]) + row(FOOD, 4.5, [-1.5, 0, 1.5])),
}

out = struct.pack("<h", len(MAPS))
for path, data in MAPS.items():
    name = path.encode("utf-8")
    out += struct.pack("<h", len(name)) + name + struct.pack("<i", len(data)) + data

target = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "src", "StreamingAssets", "Map.bytes")
with open(target, "wb") as f:
    f.write(out)
print(len(MAPS), "maps,", len(out), "bytes")
