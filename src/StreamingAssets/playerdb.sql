BEGIN TRANSACTION;

-- coin balance and best score (ScoreManager)
CREATE TABLE player (key TEXT PRIMARY KEY, intValue INTEGER);

INSERT INTO player (key, intValue) VALUES
    ('coin', 0),
    ('bestscore', 0);

-- highest difficulty reached on a stage and at which an enemy was met (1 normal ~ 3 hell)
CREATE TABLE stagehistory (stageNumber INTEGER PRIMARY KEY, difficulty INTEGER);

CREATE TABLE enemyhistory (enemyId TEXT PRIMARY KEY, difficulty INTEGER);

-- upgrade level of an item, 1 when missing
CREATE TABLE itemlevel (itemId TEXT PRIMARY KEY, level INTEGER);

COMMIT;
