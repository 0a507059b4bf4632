-- Schema and seed rows read by the sample report project (src/sysreport), and the
-- function that its stored-procedure data source calls. Loaded by db/setup.sh; safe to load again.
drop table if exists sys_user_baseinfo;
create table sys_user_baseinfo (
  sale_id      integer primary key,
  sale_date    date not null,
  product_id   integer not null,
  product_name varchar(40) not null,
  amount       numeric(10,2) not null
);
insert into sys_user_baseinfo values
  (1, '2024-01-05', 1, 'Tea',    12.50),
  (2, '2024-01-12', 2, 'Coffee', 30.00),
  (3, '2024-01-20', 3, 'Juice',   8.75),
  (4, '2024-02-03', 1, 'Tea',    15.00),
  (5, '2024-02-14', 3, 'Juice',   9.25),
  (6, '2024-02-25', 2, 'Coffee', 27.40);

-- The engine passes procedure parameters as text.
create or replace function sys_product_sales(p_begin text, p_productid text)
  returns table (sale_date date, product_name varchar(40), amount double precision)
  language sql stable as $$
    select s.sale_date, s.product_name, cast(s.amount as double precision)
      from sys_user_baseinfo s
     where s.sale_date >= to_date(p_begin, 'YYYY-MM-DD')
       and s.product_id = cast(p_productid as integer)
     order by s.sale_id
  $$;
