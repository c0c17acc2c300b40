-- IxbeVex 数据库结构，以及唯一的管理员（admin / admin123）
CREATE TABLE t_user (
  uid CHAR(32) NOT NULL PRIMARY KEY,
  loginname VARCHAR(50) NOT NULL UNIQUE,
  loginpass VARCHAR(50) NOT NULL,
  email VARCHAR(50) NOT NULL,
  status CHAR(1) NOT NULL DEFAULT '0',
  activationCode VARCHAR(64),
  name VARCHAR(50),
  phone VARCHAR(20),
  address VARCHAR(200)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE t_admin (
  adminId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  adminname VARCHAR(50) NOT NULL UNIQUE,
  adminpwd VARCHAR(50) NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE t_category (
  cid CHAR(32) NOT NULL PRIMARY KEY,
  cname VARCHAR(50) NOT NULL,
  pid CHAR(32),
  `desc` VARCHAR(200),
  orderBy INT
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE t_book (
  bid CHAR(32) NOT NULL PRIMARY KEY,
  bname VARCHAR(200) NOT NULL,
  author VARCHAR(50),
  price DECIMAL(8,2),
  currPrice DECIMAL(8,2),
  discount DECIMAL(4,2),
  press VARCHAR(100),
  publishtime VARCHAR(10),
  edition INT,
  pageNum INT,
  wordNum INT,
  printtime VARCHAR(10),
  booksize INT,
  paper VARCHAR(50),
  cid CHAR(32),
  image_w VARCHAR(200),
  image_b VARCHAR(200),
  orderBy INT
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE t_cartitem (
  cartItemId CHAR(32) NOT NULL PRIMARY KEY,
  quantity INT NOT NULL,
  bid CHAR(32) NOT NULL,
  uid CHAR(32) NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE t_order (
  oid CHAR(32) NOT NULL PRIMARY KEY,
  ordertime CHAR(19),
  total DECIMAL(10,2),
  status CHAR(1),
  address VARCHAR(200),
  uid CHAR(32),
  phone VARCHAR(20),
  name VARCHAR(50)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE t_orderitem (
  orderItemId VARCHAR(64) NOT NULL PRIMARY KEY,
  quantity INT,
  subtotal DECIMAL(10,2),
  bid CHAR(32),
  bname VARCHAR(200),
  currPrice DECIMAL(8,2),
  image_b VARCHAR(200),
  oid CHAR(32)
) DEFAULT CHARSET=utf8mb4;

INSERT INTO t_admin (adminname, adminpwd) VALUES ('admin', 'admin123');
