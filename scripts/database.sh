# Sourced by test.sh and run.sh. A private MariaDB on 127.0.0.1:3307 (data under
# /tmp/lorvetec-mariadb) for the database tests (tests/LORVETEC.Tests/DatabaseTests.cs) and the
# programs' database routes (Archivo > Abrir base de datos, a catalogue from a database), in MSSQL
# mode so that the code's own [bracketed] SQL is understood; reached through ODBC by the user data
# source "lorvetec_test" (ODBCINI).
if command -v mariadbd >/dev/null; then
  db=/tmp/lorvetec-mariadb; dbport=3307
  dbargs=(--no-defaults --datadir=$db/data --socket=$db/sock --port=$dbport --bind-address=127.0.0.1 --lower-case-table-names=1)
  [ "$(id -u)" -eq 0 ] && dbargs+=(--user=mysql)
  if ! mariadb-admin --no-defaults --socket=$db/sock ping >/dev/null 2>&1; then
    if [ ! -d $db/data/mysql ]; then
      mkdir -p $db && rm -rf $db/data
      mariadb-install-db "${dbargs[@]}" --auth-root-authentication-method=normal >$db/install.log 2>&1 || { echo "mariadb-install-db failed"; cat $db/install.log; }
    fi
    [ "$(id -u)" -eq 0 ] && chown -R mysql: $db
    mariadbd "${dbargs[@]}" --sql-mode=MSSQL --log-error=$db/error.log --pid-file=$db/pid >/dev/null 2>&1 &
    for i in $(seq 30); do mariadb-admin --no-defaults --socket=$db/sock ping >/dev/null 2>&1 && break; sleep 1; done
  fi
  mariadb --no-defaults --socket=$db/sock -uroot -e "CREATE DATABASE IF NOT EXISTS lorvetec;
    CREATE USER IF NOT EXISTS 'lorvetec'@'127.0.0.1' IDENTIFIED BY 'lorvetec';
    GRANT ALL ON lorvetec.* TO 'lorvetec'@'127.0.0.1';" || echo "the test database could not be prepared"
  printf '[lorvetec_test]\nDriver=MariaDB Unicode\nServer=127.0.0.1\nPort=%s\nDatabase=lorvetec\nUser=lorvetec\nPassword=lorvetec\n' $dbport >$db/odbc.ini
  export ODBCINI=$db/odbc.ini
fi
