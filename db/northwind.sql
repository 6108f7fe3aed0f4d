-- The Northwind tables that the models map, with a little seed data (MariaDB). Drops and recreates all.
DROP DATABASE IF EXISTS northwind;
CREATE DATABASE northwind;
CREATE USER IF NOT EXISTS 'northwind'@'localhost' IDENTIFIED BY 'northwind';
GRANT ALL ON northwind.* TO 'northwind'@'localhost';
USE northwind;

CREATE TABLE Suppliers (
  SupplierID INT AUTO_INCREMENT PRIMARY KEY,
  CompanyName VARCHAR(40) NOT NULL
);

CREATE TABLE Products (
  ProductID INT AUTO_INCREMENT PRIMARY KEY,
  ProductName VARCHAR(40) NOT NULL,
  UnitPrice DECIMAL(10,2) NOT NULL DEFAULT 0,
  SupplierId INT NULL,
  FOREIGN KEY (SupplierId) REFERENCES Suppliers (SupplierID)
);

CREATE TABLE Shippers (
  ShipperID INT AUTO_INCREMENT PRIMARY KEY,
  CompanyName VARCHAR(40) NOT NULL,
  Phone VARCHAR(24)
);

CREATE TABLE Customers (
  CustomerID INT AUTO_INCREMENT PRIMARY KEY,
  CompanyName VARCHAR(40) NOT NULL
);

INSERT INTO Suppliers (CompanyName) VALUES ('Exotic Liquids'), ('New Orleans Cajun Delights'),
  ('Grandma Kelly''s Homestead'), ('Tokyo Traders'), ('Escargots Nouveaux'), ('Pavlova, Ltd.');

INSERT INTO Products (ProductName, UnitPrice, SupplierId) VALUES ('Chai', 18, 1), ('Chang', 19, 1),
  ('Aniseed Syrup', 10, 1), ('Chef Anton''s Cajun Seasoning', 22, 2), ('Chef Anton''s Gumbo Mix', 21.35, 2),
  ('Grandma''s Boysenberry Spread', 25, 3), ('Uncle Bob''s Organic Dried Pears', 30, 3), ('Ikura', 31, 4),
  ('Mishi Kobe Niku', 97, 4), ('Escargots de Bourgogne', 13.25, 5), ('Carnarvon Tigers', 62.5, 4);

INSERT INTO Shippers (CompanyName, Phone) VALUES ('Speedy Express', '(503) 555-9831'),
  ('United Package', '(503) 555-3199'), ('Federal Shipping', '(503) 555-9931');

INSERT INTO Customers (CompanyName) VALUES ('Alfreds Futterkiste'), ('Ana Trujillo Emparedados'),
  ('Antonio Moreno Taqueria'), ('Around the Horn'), ('Berglunds snabbkop'), ('Blauer See Delikatessen'),
  ('Blondel pere et fils'), ('Bolido Comidas preparadas'), ('Bon app'''), ('Bottom-Dollar Markets'),
  ('B''s Beverages');
