CREATE TABLE IF NOT EXISTS [Kisi Bilgileri] (
    [Tc Kimlik No] TEXT NOT NULL PRIMARY KEY,
    [Adi] TEXT,
    [Soyadi] TEXT,
    [Dogum Yeri] TEXT,
    [Dogum Tarihi] TEXT,
    [Adresi] TEXT,
    [Ev Telefonu] TEXT,
    [İs Telefonu] TEXT,
    [Cep Telefonu] TEXT,
    [Kan Grubu] TEXT,
    [Medeni Hali] TEXT,
    [Egitim Durumu] TEXT,
    [Meslegi] TEXT,
    [Cocuk Sayisi] TEXT,
    [Semt] TEXT,
    [İl] TEXT
);
