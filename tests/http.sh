#!/usr/bin/env bash
# Checks every job of the application running on http://127.0.0.1:8080/ with curl, as ./run.sh test
# starts it. Reloads db/northwind.sql first, so the data is known.
cd "$(dirname "$0")/.."
mariadb < db/northwind.sql
jar=$(mktemp)
passed=0
failed=0

result() {
    if [ "$2" = 0 ]; then echo "ok   $1"; passed=$((passed + 1)); else echo "FAIL $1"; failed=$((failed + 1)); fi
}

# check NAME PATH REGEX [curl options]: the answer, headers and body on one line, matches REGEX.
check() {
    curl -s -i -b "$jar" -c "$jar" "${@:4}" "http://127.0.0.1:8080/$2" | tr '\r\n' '  ' | grep -qE -- "$3"
    result "$1" $?
}

# row NAME SQL EXPECTED: the query on the northwind database prints EXPECTED.
row() {
    [ "$(mariadb -N northwind -e "$2")" = "$3" ]
    result "$1" $?
}

check "contact form" contact/contactform.rails 'action="sendcontactmessage.rails".*name="contact.From".*name="contact.Area".*name="contact.Subject".*name="contact.Message"'
check "contact send, empty field blank" contact/sendcontactmessage.rails 'From: Ann</p> *<p>Area: Sales</p> *<p>Subject: Hi</p> *<p>Message: </p>' -d contact.From=Ann -d contact.Area=Sales -d contact.Subject=Hi -d contact.Message=

for entity in customer shipper; do
    check "$entity masterdetail: 10 a page, 4 shortcuts" $entity/masterdetail.rails '>Products<.*>Suppliers<.*>Shippers<.*>Customers<.*<td>1</td>.*<td>3</td>.*page 1 of [0-9]'
    check "$entity masterdetail ?id" "$entity/masterdetail.rails?id=2" '<p>2 [A-Z]'
    check "$entity list ?dt" "$entity/list.rails?dt=x" '<td>1</td>'
    check "$entity list ?id: only that one" "$entity/list.rails?id=3" '<table> </table>.*<td>3</td>'
    check "$entity new: blank item first" $entity/new.rails '<option value="0"></option><option value="1">'
    check "$entity edit blank" $entity/edit.rails 'name="id" value="0"'
    check "$entity edit ?id" "$entity/edit.rails?id=1" 'name="id" value="1".*name="name" value="[A-Z]'
    check "$entity update: unknown id" $entity/update.rails "Error while updating $entity." -d id=99 -d name=Nobody
    check "$entity update bound: failure back to edit" $entity/update.rails "Location: [^ ]*/$entity/edit.rails\?id=99" -d $entity.Id=99 -d $entity.Name=Nobody
    check "get${entity}update redirects to edit" "$entity/get${entity}update.rails?id=1" "Location: [^ ]*/$entity/edit.rails\?id=1 "
    check "$entity empty" $entity/empty.rails 'HTTP/1.1 200'
done

check "customer list ?page=2" "customer/list.rails?page=2" "B's Beverages.*page 2 of 2"
check "customer create" customer/create.rails 'Location: [^ ]*/customer/list.rails' -d customer.Name=Acme
check "customer created is listed" "customer/list.rails?page=2" '<td>12</td><td>Acme</td>'
check "customer create: empty name back to new" customer/create.rails 'Location: [^ ]*/customer/new.rails' -d customer.Name=
check "customer new shows the error once" customer/new.rails '<p>could not insert'
check "customer new drops the error after" customer/new.rails 'New customer</h2> <p></p>'
check "customer update" customer/update.rails 'update</h2> <p></p>' -d id=2 -d name=Ana
row "customer update saved" "select CompanyName from Customers where CustomerID = 2" Ana
check "customer update bound" customer/update.rails 'HTTP/1.1 200' -d customer.Id=3 -d customer.Name=Antonio
row "customer update bound saved" "select CompanyName from Customers where CustomerID = 3" Antonio
check "customer delete" "customer/delete.rails?id=12" 'Location: [^ ]*/customer/list.rails'
row "customer deleted" "select count(*) from Customers where CustomerID = 12" 0

check "shipper list" shipper/list.rails 'Federal Shipping'
check "shipper search" shipper/search.rails 'action="list.rails".*name="id"'
check "shipper create" shipper/create.rails 'Location: [^ ]*/shipper/list.rails' -d shipper.Name=Fast -d shipper.Phone=123
row "shipper created" "select concat(ShipperID, ' ', Phone) from Shippers where CompanyName = 'Fast'" "4 123"
check "shipper create: empty name back to new" shipper/create.rails 'Location: [^ ]*/shipper/new.rails' -d shipper.Phone=1
check "shipper update" shipper/update.rails 'update</h2> <p></p>' -d id=2 -d name=UPS -d phone=555
row "shipper update saved" "select concat(CompanyName, ' ', Phone) from Shippers where ShipperID = 2" "UPS 555"
check "shipper update bound" shipper/update.rails 'HTTP/1.1 200' -d shipper.Id=3 -d shipper.Name=FedEx -d shipper.Phone=777
row "shipper update bound saved" "select concat(CompanyName, ' ', Phone) from Shippers where ShipperID = 3" "FedEx 777"
check "shipper delete" "shipper/delete.rails?id=4" 'Location: [^ ]*/shipper/list.rails'
check "shipper delete unknown: general error" "shipper/delete.rails?id=99" 'Error</h2> <p>Object reference'

check "home index" home/index.rails 'href="/product/index.rails"'
check "home list: sorted slice" "home/list.rails?limit=2&start=1&dir=DESC&sort=Name&filter=" '"totalCount": "11", "products":\[\{"Id":9,"Name":"Mishi Kobe Niku".*\{"Id":8,"Name":"Ikura"[^]]*\]\}$'
check "home list: name starts with" "home/list.rails?limit=3&start=1&dir=ASC&sort=Name&filter=Ch" '"totalCount": "4", "products":\[\{"Id":2,"Name":"Chang".*"Chef Anton.s Cajun.*"Chef Anton.s Gumbo Mix","Price":21.35,"Supplier":\{"Id":2'
check "menu shortcut" menu/shortcut.rails 'href="/product/list.rails".*>Products<.*href="/supplier/list.rails".*>Suppliers<'
check "menu index" menu/index.rails 'href="/product/search.rails".*href="/supplier/search.rails"'
check "menu headermenu" menu/headermenu.rails 'href="/supplier/index.rails"'
check "webform1" WebForm1.aspx '<form method="post" action="WebForm1.aspx" id="form1">.*id="Button1"'

check "product index" product/index.rails '>Products<.*<td>1</td><td>Chai</td><td>18.00</td><td>Exotic Liquids</td>.*<option value="0"></option><option value="5">Escargots'
check "product index ?id" "product/index.rails?id=8" '<p>8 Ikura 31.00</p>'
check "product list defaults" product/list.rails '"totalCount": "11".*"Id":10,.*\}\]\}$'
check "product list: sorted slice" "product/list.rails?limit=1&start=0&dir=DESC&sort=Name" '"totalCount": "11", "products":\[\{"Id":7,"Name":"Uncle[^]]*\]\}$'
check "product list: name" "product/list.rails?limit=2&start=0&dir=ASC&sort=Id&productName=Ch&supplierId=0" '"totalCount": "4"'
check "product list: name and supplier" "product/list.rails?limit=10&start=0&dir=ASC&sort=Id&productName=Ch&supplierId=2" '"totalCount": "2", "products":\[\{"Id":4,.*\{"Id":5,'
check "product new" product/new.rails 'name="product.Name".*name="product.Price".*<select name="product.Supplier.Id"><option value="0"></option>'
check "product create" product/create.rails 'Location: [^ ]*/product/list.rails' -d product.Name=Tofu -d product.Price=23.25 -d product.Supplier.Id=6
row "product created" "select concat(ProductID, ' ', UnitPrice, ' ', SupplierId) from Products where ProductName = 'Tofu'" "12 23.25 6"
check "product create: empty name back to new" product/create.rails 'Location: [^ ]*/product/new.rails' -d product.Price=1
check "product edit blank" product/edit.rails 'name="id" value="0"'
check "product edit ?id" "product/edit.rails?id=6" 'value="6".*value="Grandma.s Boysenberry Spread".*value="25.00".*<option value="3">Grandma Kelly.s Homestead</option><option value="0">'
check "product edit bound" product/edit.rails 'value="3".*value="Zed"' -d product.Id=3 -d product.Name=Zed
check "product search" product/search.rails 'action="list.rails".*name="productName".*name="supplierId"'
check "product update" product/update.rails 'update</h2> <p></p>' -d id=6 -d name=Jam -d price=7.5 -d supplier_id=4
row "product update saved" "select concat(ProductName, ' ', UnitPrice, ' ', SupplierId) from Products where ProductID = 6" "Jam 7.50 4"
check "product update failure" product/update.rails 'Error while updating product.' -d id=6 -d name= -d price=1 -d supplier_id=4
check "product delete" "product/delete.rails?id=12" '\{"Message":""\}$'
row "product deleted" "select count(*) from Products where ProductID = 12" 0
check "product delete unknown" "product/delete.rails?id=99" '\{"Message":"Error while deleting product."\}$'
check "getproductupdate redirects to edit" "product/getproductupdate.rails?id=1" 'Location: [^ ]*/product/edit.rails\?id=1 '
check "product empty" product/empty.rails 'HTTP/1.1 200'

check "supplier index" supplier/index.rails '>Suppliers<.*<td>1</td><td>Exotic Liquids</td>'
check "supplier index ?id" "supplier/index.rails?id=4" '<p>4 Tokyo Traders</p>'
check "supplier list defaults" supplier/list.rails '"totalCount": "6", "suppliers":\[\{"Id":1,.*"Id":6,"Name":"Pavlova, Ltd."\}\]\}$'
check "supplier list: sorted slice" "supplier/list.rails?limit=2&start=0&dir=DESC&sort=Name" '"suppliers":\[\{"Id":4,"Name":"Tokyo Traders"\},\{"Id":6,[^]]*\]\}$'
check "supplier list: name" "supplier/list.rails?limit=1&start=0&dir=ASC&sort=Name&supplierName=E" '"totalCount": "2", "suppliers":\[\{"Id":5,"Name":"Escargots Nouveaux"\}\]\}$'
check "supplier new" supplier/new.rails 'name="supplier.Name"'
check "supplier create" supplier/create.rails 'Location: [^ ]*/supplier/list.rails' -d supplier.Name=Zaanse
row "supplier created" "select SupplierID from Suppliers where CompanyName = 'Zaanse'" 7
check "supplier create: empty name back to new" supplier/create.rails 'Location: [^ ]*/supplier/new.rails' -d supplier.Name=
check "supplier edit blank" supplier/edit.rails 'name="id" value="0"'
check "supplier edit ?id" "supplier/edit.rails?id=2" 'value="2".*value="New Orleans Cajun Delights"'
check "supplier search" supplier/search.rails 'action="list.rails".*name="supplierName"'
check "supplier update" supplier/update.rails 'update</h2> <p></p>' -d id=2 -d name=Cajun
row "supplier update saved" "select CompanyName from Suppliers where SupplierID = 2" Cajun
check "supplier update failure" supplier/update.rails 'Error while updating supplier.' -d id=2 -d name=
check "supplier update bound" supplier/update.rails 'HTTP/1.1 200' -d supplier.Id=3 -d supplier.Name=Kelly
row "supplier update bound saved" "select CompanyName from Suppliers where SupplierID = 3" Kelly
check "supplier update bound: failure back to edit" supplier/update.rails 'Location: [^ ]*/supplier/edit.rails\?id=99' -d supplier.Id=99 -d supplier.Name=X
check "supplier delete" "supplier/delete.rails?id=7" '\{"Message":""\}$'
check "supplier delete referenced" "supplier/delete.rails?id=1" '\{"Message":"Error while deleting supplier."\}$'
row "supplier referenced kept, unreferenced gone" "select group_concat(SupplierID) from Suppliers where SupplierID in (1, 7)" 1
check "getsupplierupdate redirects to edit" "supplier/getsupplierupdate.rails?id=1" 'Location: [^ ]*/supplier/edit.rails\?id=1 '
check "supplier empty" supplier/empty.rails 'HTTP/1.1 200'

rm -f "$jar"
echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
