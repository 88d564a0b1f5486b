CREATE INDEX objects_kind ON objects (o_kind);
