-- Schema of the Lose and Find database (utf8mb4). Lookup ids go from 1 in list order:
-- the pages map a dropdown's index to the id, and Type 1 is dogs, 2 cats.
SET NAMES utf8mb4;

CREATE TABLE IF NOT EXISTS TypeUser (id INT PRIMARY KEY, title VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS Type (id INT PRIMARY KEY, title VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS LoseOrFind (id INT PRIMARY KEY, title VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS Color (id INT PRIMARY KEY, title VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS BreedDog (id INT PRIMARY KEY, title VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS BreedCat (id INT PRIMARY KEY, title VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS MaleDog (id INT PRIMARY KEY, title VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS MaleCat (id INT PRIMARY KEY, title VARCHAR(100) NOT NULL);

CREATE TABLE IF NOT EXISTS User (
    id INT AUTO_INCREMENT PRIMARY KEY,
    login VARCHAR(255) NOT NULL UNIQUE,
    password VARCHAR(255) NOT NULL,
    idRole INT NOT NULL
);

-- id of a client is the id of its user
CREATE TABLE IF NOT EXISTS Client (
    id INT PRIMARY KEY,
    name VARCHAR(255) NOT NULL,
    dateRegistration DATETIME NOT NULL,
    numberPhone VARCHAR(50) NOT NULL,
    idTypeUser INT NOT NULL,
    image VARCHAR(100) NOT NULL
);

-- idStatus: 1 active, 2 archived
CREATE TABLE IF NOT EXISTS Ad (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idClient INT NOT NULL,
    title VARCHAR(255) NOT NULL,
    town VARCHAR(255) NOT NULL,
    image VARCHAR(100) NOT NULL,
    metro VARCHAR(255) NULL,
    region VARCHAR(255) NULL,
    street VARCHAR(255) NULL,
    house VARCHAR(255) NULL,
    dataPublication DATETIME NOT NULL,
    description TEXT NULL,
    idStatus INT NOT NULL
);

-- id of a pet is the id of its ad; idBreed and idMale point into the dog or cat tables by idType
CREATE TABLE IF NOT EXISTS Pet (
    id INT PRIMARY KEY,
    idBreed INT NOT NULL,
    idType INT NOT NULL,
    idColor INT NOT NULL,
    idMale INT NOT NULL,
    isChipping BOOLEAN NOT NULL,
    isCollar BOOLEAN NOT NULL,
    isCastrated BOOLEAN NOT NULL,
    idLoseOrFind INT NOT NULL
);

CREATE TABLE IF NOT EXISTS AdInLikes (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idClient INT NOT NULL,
    idAd INT NOT NULL
);

INSERT IGNORE INTO TypeUser VALUES (1, 'Частное лицо'), (2, 'Волонтёр'), (3, 'Приют');
INSERT IGNORE INTO Type VALUES (1, 'Собака'), (2, 'Кошка');
INSERT IGNORE INTO LoseOrFind VALUES (1, 'Потерялся'), (2, 'Нашёлся');
INSERT IGNORE INTO Color VALUES (1, 'Чёрный'), (2, 'Белый'), (3, 'Рыжий'), (4, 'Серый'), (5, 'Коричневый'), (6, 'Пятнистый');
INSERT IGNORE INTO BreedDog VALUES (1, 'Без породы'), (2, 'Лабрадор'), (3, 'Немецкая овчарка'), (4, 'Хаски'), (5, 'Такса');
INSERT IGNORE INTO BreedCat VALUES (1, 'Без породы'), (2, 'Британская'), (3, 'Сиамская'), (4, 'Мейн-кун'), (5, 'Сфинкс');
INSERT IGNORE INTO MaleDog VALUES (1, 'Короткая'), (2, 'Длинная'), (3, 'Жёсткая'), (4, 'Без шерсти');
INSERT IGNORE INTO MaleCat VALUES (1, 'Короткая'), (2, 'Полудлинная'), (3, 'Длинная'), (4, 'Без шерсти');
