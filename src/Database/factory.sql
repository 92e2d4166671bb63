-- Factory database: the tables and columns the program reads. Made empty when missing.
CREATE TABLE IF NOT EXISTS cor_correction (
    CorrectionID INTEGER PRIMARY KEY AUTOINCREMENT,
    CorrectionsObjectID INTEGER NOT NULL,
    CorrectionType INTEGER NOT NULL,
    CorrelationValue REAL NOT NULL
);
