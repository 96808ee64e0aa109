-- Schema of the recognition queue (SQLite), with the known error messages of the recognizer.
CREATE TABLE IF NOT EXISTS ExceptionSet (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Message TEXT NOT NULL
);
CREATE TABLE IF NOT EXISTS RecognitionFileSet (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    WebUrl TEXT NOT NULL,
    FileRef TEXT NOT NULL,
    LibraryTitle TEXT NOT NULL,
    RecognitionResult bit NULL,
    DateRecognition datetime NULL,
    Exception_Id INTEGER NULL REFERENCES ExceptionSet(Id)
);
INSERT INTO ExceptionSet (Message) SELECT 'File was not found' WHERE NOT EXISTS (SELECT 1 FROM ExceptionSet WHERE Message = 'File was not found');
INSERT INTO ExceptionSet (Message) SELECT 'The file is not image one' WHERE NOT EXISTS (SELECT 1 FROM ExceptionSet WHERE Message = 'The file is not image one');
INSERT INTO ExceptionSet (Message) SELECT 'Recognition errors' WHERE NOT EXISTS (SELECT 1 FROM ExceptionSet WHERE Message = 'Recognition errors');
