-- EDOKA-Datenbank auf PostgreSQL: Vorlagen, Dokumente, ihre Werte und Makros.
-- Lässt sich wiederholt laden.
create table if not exists vorlage (
    nr serial primary key,
    inhalt text not null,           -- die Vorlage als Base64
    dateityp varchar(20) not null,  -- DOCX, DOC, DOTM, WORD, PDF, XLSX ...
    extension varchar(10) not null
);

create sequence if not exists dokument_nr;

-- Dokument-ID: 9 Zeichen Präfix und 13 Ziffern laufende Nummer
create table if not exists dokument (
    dokumentid varchar(22) primary key default 'EDOKA_DOK' || lpad(nextval('dokument_nr')::text, 13, '0'),
    vorlage_nr int not null references vorlage (nr),
    inhalt text,                    -- das gespeicherte Dokument als Base64
    doktype varchar(10),
    extension varchar(10)
);

create table if not exists dokumentwert (
    nr serial primary key,
    dokumentid varchar(22) not null references dokument,
    beginntextmarke varchar(100),
    endetextmarke varchar(100),
    feldname varchar(100),
    xvalue text
);

create table if not exists dokumentmakro (
    dokumentid varchar(22) not null references dokument,
    makro varchar(100),
    bookmark varchar(100),
    reihenfolge int
);

create or replace function sp_dokumentwerte(p_dokumentid varchar, p_art int)
returns table (beginntextmarke varchar, endetextmarke varchar, feldname varchar, xvalue text)
language sql as $$
    select beginntextmarke, endetextmarke, feldname, xvalue from dokumentwert where dokumentid = p_dokumentid order by nr
$$;

create or replace view view_ER_Makros as
    select dokumentid, makro, bookmark as "BookMark", reihenfolge from dokumentmakro;
