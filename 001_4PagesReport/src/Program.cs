/*
 * Builds one sample inspection report for an electrical switchgear cabinet and writes it to PDF in
 * a single run of Main. It first loads configuration, which the image paths depend on. It then
 * fills six page objects with fixed Polish captions and sample values: main information, project
 * specification, calculation protocol, type label, product verification and declaration of
 * conformity. These pages go into a Report, and ReportGenerator.saveToPDF renders it together with
 * a ProjectData block built from the same project and comment objects. Some values are shared by
 * reference between pages, so changing one object changes every page that uses it.
 */
using System;
using System.Collections.Generic;
using _4PagesReport.ElementaryObjects;
using _4PagesReport.PageObjects;
using iTextSharp.text;
using DataStructure;

namespace _4PagesReport
{
    /// <summary>
    /// Entry point only; it holds no state beyond the locals of Main, and every value in the report
    /// is a literal set below.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Runs top to bottom with no branching, and the order matters: configData.Load must come
        /// before any path lookup, and the main information page must be complete before the
        /// verification page reads its owner address and timestamp.
        /// </summary>
        static void Main(string[] args)
        {

            // The images ship beside the program: the logo, header and footer in Image, the chart
            // and CE mark in Images. If a file is missing, Image.GetInstance throws and no report
            // is written.
            configData.Load();
            // This path comes from configData.GetImagePath, while the chart and CE mark below join
            // configData.appPath with a backslash-separated relative path, so the two kinds of
            // lookup can resolve differently.
            Image logo = Image.GetInstance(configData.GetImagePath("rentavio.png"));
           


            #region MainInformation data

            // Contact block of the report owner. It has no NIP, unlike the customer. Later, the
            // verification page takes its city from this object through ToStringCityOnly.
            ContactDetails body = new ContactDetails()
            {
                CompanyName = "rentavio",
                FirstName = "Jan",
                LastName = "rentavio",
                Address = "rentavio",
                PostalCode = "03-310",
                City = "Warszawa",
                Phone = "500 100 200",
                Email = "marketing@rentavio.example"
            };

            
            // The customer shown under the Klient header; this contact carries a NIP and an email
            // but no phone.
            ContactDetails desireCustomer = new ContactDetails()
            {
                CompanyName = "rentavio",
                FirstName = "Jan",
                LastName = "Nowak",
                Address = "ul.Przykładowa 3",
                PostalCode = "03-110",
                City = "Poznan",
                NIP = "345345345345",
                Email = "biuro@rentavio.example"
            };

            // Installation site contact; only name, street, postal code, city and phone are set,
            // so any other ContactDetails fields stay at their defaults.
            ContactDetails Address = new ContactDetails()
            {
                FirstName = "Jan",
                LastName = "Dzban",
                Address = "ul.Przykładowa 3",
                PostalCode = "03-110",
                City = "Warszawa",
                Phone = "32000000"
            };


            
            // The same object feeds the main information page and, through ShortDescription and
            // Description, the ProjectData passed to saveToPDF at the end.
            ProjectItem projektInterstedItem = new ProjectItem()
            {
                HeaderName = "Dane ogólne",
                ProjectDetails = new Project()
                    {
                        ShortDescription = "Projekt osiedla",
                        Description = "Projekt osiedla w Warszawie"                       
                    }
            };

            
            // The Description is reused as ProjectData.Comments, so editing it changes both the
            // Uwagi section and the project data block.
            Comment comment = new Comment()
                {
                    HeaderName = "Uwagi",
                    Description = "uwaga nr 1 do projektu"
                };

            
            // Each value is paired with its own caption field. PageCounterHeader and the two
            // verification headers get only captions here, so their values stay whatever the type
            // defaults to.
            DetailsItem detailsItem = new DetailsItem()
            {
                CreateTimeStampHeader = "Utworzono",
                CreateTimeStamp = DateTime.Now,

                SerialNumberHeader = "Nr fabryczny",
                SerialNumber = "34e12345",

                DrawingNumberHeader = "Numer rysunku",
                DrawingNumber = "45465487987654313",

                SwitchgearHeader = "Nazwa rozdzielnicy",
                SwitchgearName = "123 rozdzielnica 456 sdf dgege ertgert ertert",

                PageCounterHeader = "Liczba stron",

                VerificationProtocolHeader = "Protokół weryfikacji wyrobu nr",
                VerificationProtocol = "12345678",

                DeclarationHeader = "Deklaracja zgodności UE nr",
                Declaration = "XDF-234123",

                MechanicalyVerifiedHeader = "Rozdzielnia jest sprawdzona mechanicznie",
                ElectricallyVerifiedHeader = "Rozdzielnia jest sprawdzona elektrycznie"
            };



            // Filled by property assignment rather than an initializer; every section set below
            // becomes part of the first page object handed to Report.
            MainInformation mainInformationPage = new MainInformation();

            mainInformationPage.CompanyImage = logo;
            // OwnerContactItem gets no HeaderName here, unlike the client and delivery items.
            mainInformationPage.Owner = new OwnerContactItem()
            {
                OwnerAddress = body
            };

            mainInformationPage.Client = new CustomerContactItem()
            {
                HeaderName = "Klient",
                Contact = desireCustomer
            };

            mainInformationPage.Delivery = new DeliveryAddressItem()
            {
                HeaderName = "Miejsce instalacji",
                DeliveryAddress = Address
            };

            mainInformationPage.Project = projektInterstedItem;
            mainInformationPage.Comment = comment;
            mainInformationPage.Details = detailsItem;
            mainInformationPage.SignatureHeader = "Podpis:";
            // Environment.NewLine puts the caption and the warning text on separate lines.
            mainInformationPage.Attention = "Uwaga:" + Environment.NewLine +
                "Wszystkie obwody moga być obciązone max. 80% wartości prądy znamionowego urządzenia zgodnie z PN-EN 61578";


            #endregion

            #region ProjectSpecification data

            // Each entry pairs a shared Device with a quantity. The four devices are added twice
            // in the same order, giving eight rows, and entries share the same Device instance.
            List<DeviceIstance> deviceList = new List<DeviceIstance>();

            // PowerLoss is a double. Integer literals such as 5 below are converted implicitly.
            Device device = new Device()
            {
                CatalogNumber = "ILC3A533--",
                Name = "Obudowa natynkowa Moduł 160 Compact bez drzwi 5x33",
                PowerLoss = 5.4
            };
            
            Device device2 = new Device()
            {
                CatalogNumber = "BM018106--",
                Name = "Wyłacznik instalacyjny B6A/1,10kA seria/typ BSM0",
                PowerLoss = 5
            };

            Device device3 = new Device()
            {
                CatalogNumber = "BM018113--",
                Name = "Wyłacznik instalacyjny B13A/1,10kA seria/typ BSM0",
                PowerLoss = 3.2
            };

            Device device4 = new Device()
            {
                CatalogNumber = "BM018120--",
                Name = "Wyłacznik instalacyjny B20A/1,10kA seria/typ BSM0",
                PowerLoss = 4.5
            };

                                   

            // Per-device loss times quantity for the first four rows: 5.4·1 + 5·3 + 3.2·2 + 4.5·1
            // = 31.3; nothing in this file computes that total.
            deviceList.Add(new DeviceIstance()
            {
                Device = device,
                ComponentQuantity = 1
            });

            deviceList.Add(new DeviceIstance()
            {
                Device = device2,
                ComponentQuantity = 3
            });
            
            deviceList.Add(new DeviceIstance()
            {
                Device = device3,
                ComponentQuantity = 2
            });

            deviceList.Add(new DeviceIstance()
            {
                Device = device4,
                ComponentQuantity = 1
            });

            deviceList.Add(new DeviceIstance()
            {
                Device = device,
                ComponentQuantity = 1
            });

            deviceList.Add(new DeviceIstance()
            {
                Device = device2,
                ComponentQuantity = 3
            });

            deviceList.Add(new DeviceIstance()
            {
                Device = device3,
                ComponentQuantity = 2
            });

            deviceList.Add(new DeviceIstance()
            {
                Device = device4,
                ComponentQuantity = 1
            });

            // The four column captions and the page title are set next to the row list. How rows
            // are laid out is left to the page and generator types.
            ProjectSpecification projectSpecificationPage = new ProjectSpecification()
            {
                CatalogNumberHeader = "Numer katalogowy",
                DeviceNameHeader = "Nazwa",
                PowerLossHeader = "Strata mocy [W]",
                QuantityHeader = "Ilość",
                ProjectSpecificationHeader = "Specyfikacja projektu",               
                DevicesInstanceList = deviceList
            };


            #endregion                        


            #region CalculationProtocol data

            // Loaded just before use. A missing chart.png throws here, after all earlier objects
            // are already built, and no report is saved.
            Image chart = Image.GetInstance(configData.appPath + @"\Images\chart.png");
            
          
            // Dimensions are plain numbers with no unit field. Name repeats the enclosure catalog
            // number as a separate literal, not as device.CatalogNumber.
            CabinetInstance cabinet = new CabinetInstance()
            {
                NameHeader = "Typ obudowy",
                Name = "ILC3A533--",

                WidthHeader = "Szerokość",
                Width = 705,

                HeightHeader = "Wysokość",
                Height = 900,

                DepthHeader = "Głębokość",
                Depth = 140
            };

            // Only TemperatureRiseCalculationHeader has no matching value field set here.
            TemperaturesInstance temperatures = new TemperaturesInstance()
            {
                AmbientTemperatureHeader = "Temperatura otoczenia",
                AmbientTemperature = 35.0,

                MaxOnTopTemperatureHeader = "Temperatura w górnej cześci obudowy",
                MaxOnTopTemperature = 40.0,

                MaxOverHalfTemperatureHeader = "Temperatura w 3/4 wysokości obudowy",
                MaxOverHalfTemperature = 39.0,

                MaxOnHalfTemperatureHeader = "Temperatura w połowie wysokości obudowy",
                MaxOnHalfTemperature = 38.0,

                TemperatureRiseCalculationHeader = "Wzrost temperatury w górnej częsci obudowy"
            };

            // All figures are fixed literals. ComponentPowerLossSum is not derived from
            // deviceList, so editing devices does not change it.
            LoadParametersInstance loadParameters = new LoadParametersInstance()
            {               
                PlacementHeader = "Typ instalacji",
                Placement = "Wolnostojąca",

                AssumedLoadingFactorHeader = "Zakładany współczynnik obciązenia",
                AssumedLoadingFactor = 0.8,

                MainFusePropertyDescriptionHeader = "Zabezpieczenie główne",
                MainFusePropertyDescription = 200,

                ComponentPowerLossSumHeader = "Suma strat mocy",
                ComponentPowerLossSum = 18.2,

                BusbarPowerLossSumHeader = "Strata mocy na szynach",
                BusbarPowerLossSum = 0,

                RemainingPowerLossCapacityHeader = "Rezerwa straty mocy",
                RemainingPowerLossCapacity = 186.4,

                AdditionalPowerLossHeader = "Dodatkowe straty mocy",
                AdditionalPowerLoss = 0     
            };      

            // Bundles the cabinet, temperature and load sections with the evaluation texts and the
            // chart image loaded above.
            CalculationProtocol calculationProtocol = new CalculationProtocol()
            {
                CalculationProtocolHeader = "Protokół obliczeń przyrostu temperatury",
                Cabinet = cabinet,
                Temperatures = temperatures,                
                LoadParameters = loadParameters,
                RatingHeader = "Ocena:",
                EvaluationTop = "Wybrana obudowa i aparaty moga byś stosowane w tej konfiguracji zgodnie z normą IEC TR 60890",
                EvaluationBottom = "Obliczenia cieplne są ważne w przypadku zastosowania zabezpieczenia głównego do 630A",
                Chart = chart
            };


            #endregion
                    
            #region TypeLabelPlate data
            
            // Also loaded from appPath with a backslash path, so it is subject to the same
            // missing-file exception as the chart.
            Image _CE = Image.GetInstance(configData.appPath + @"\Images\CE.png");
            // ScaleAbsolute sets width and height independently, so the mark is stretched to 120
            // by 100 user units whatever the source aspect ratio.
            _CE.ScaleAbsolute(120f, 100f);
            _CE.Alignment = Element.ALIGN_RIGHT;
           

            // CatalogNumber reads device.CatalogNumber, so the label follows the first device
            // object. AllDimensionsHeader and AmbitientTemeratureHeader get captions but no values
            // here.
            TypeLabelGrid typeLabelGrid = new TypeLabelGrid()
            {
                CatalogNumberHeader = "Numer katalogowy",
                CatalogNumber = device.CatalogNumber,

                AllDimensionsHeader = "Wymiary",

                ProductionDateHeader = "Produkcja tydzien/rok",
                ProductionDate = "01 16",

                VoltageSystemHeader = "Typ sieci",
                VoltageSystem = "TNS",

                AmbitientTemeratureHeader = "Temperatura otoczenia",

                PhaseHeader = "Liczba faz",
                Phase = "3",

                ProtectionClassHeader = "Klasa ochronności",
                ProtectionClass = "1"
            };

            // Five fixed name/flag pairs; the type exposes numbered properties rather than a
            // collection, so adding a sixth norm needs new members.
            TypeLabelNorms typeLabelNorms = new TypeLabelNorms()
            {
                NormName1 = "PN-EN 61439-1",
                IsFulFillNorm1 = false,

                NormName2 = "PN EN 61439-2",
                IsFulFillNorm2 = true,

                NormName3 = "PN-EN 61439-3",
                IsFulFillNorm3 = true,

                NormName4 = "OVE-IM 12/1980",
                IsFulFillNorm4 = false,

                NormName5 = "PN-EN 60670-24",
                IsFulFillNorm5 = false
            };

            // Every electrical value is a string, so units and formats are whatever these literals
            // contain. AssumedLoadingFactorHeader and ReportNumberHeader have no value set here.
            TypeLabelPowerInformation typeLabelPowerInformation = new TypeLabelPowerInformation()
            {
                MainVoltageHeader = "Napięcie znamionowe Un",
                MainVoltage = "400",

                RatedCurrentHeader = "Prąd znamionowy In",
                RatedCurrent = "200",

                ControlVoltageHeader = "Napięcie sterujace",
                ControlVoltageAC = "400",
                ControlVoltageDC = "400",
                ControlVoltage = "400",

                RatedFrequencyHeader = "Częstotliwość znamionowa f",
                RatedFrequency = "50",

                ShortCircuitCurrentHeader = "Prąd zwarcia Icw",
                ShortCircuitCurrent = "100",

                AssumedLoadingFactorHeader = "Zakładany współczynnik obciążenia RFD",
                CodeIPHeader = "Kod IP",
                CodeIP = "IP30",
                ReportNumberHeader = "Nr Raportu:"
            };

            #endregion

            // IsTypeLabelVisible is set to true here. Its effect on rendering is handled outside
            // this method.
            TypeLabel typeLabelPage = new TypeLabel()
            {
                IsTypeLabelVisible = true,
                TypeLabelHeader = "Tabliczka znamionowa",
                CEImage = _CE,
                TypePlateWarning1 = "Ostrzeżenie!",
                TypePlateWarning2 = "Demontaż osłony jest bardzo niebezpieczny. Przed uruchomieniemnależy sprawdzić dokręcenie wszystkich śrub i wytrzymałość wszystkich połączeń!",

                TypeLabelGrid = typeLabelGrid,
                TypeLabelNorms = typeLabelNorms,
                TypeLabelPowerInformation = typeLabelPowerInformation
            };
           


            #region ProductVeryfication data

            // Summary values for the verification page header; all fixed strings.
            ProductVeryficationMainInfo mainInfo = new ProductVeryficationMainInfo()
            {
                SwitchgearHeader = "Nazwa rozdzielnicy",
                Switchgear = "ROZ345678",

                InstalationPlaceHeader = "Miejsce instalacji",
                InstalationPlace = "jakies miejsce",

                CompabilityDeclarationHeader = "Deklaracja zgodności UE nr",
                CompabilityDeclaration = "CE1234",

                NormsHeader = "Normy",
                Norms = "XDA123"
            };

            // Five column captions, while each Survey below sets only type, name and result.
            List<string> surveyTableHeaders = new List<string>();
            surveyTableHeaders.Add("LP.");
            surveyTableHeaders.Add("Rodzaj badań");
            surveyTableHeaders.Add("Nazwa przeprowadzonego badania");
            surveyTableHeaders.Add("Wynik badania");
            surveyTableHeaders.Add("Podpis badającego");

            List<Survey> surveyList = new List<Survey>();

            // Survey type codes use the letters defined in the page's Explanation text: O
            // inspection, B test, Z comparison with documentation.
            surveyList.Add(new Survey()
            {
                SurveyType = "O",
                SurveyName = "Stopnień ochrony obudów",
                SurveyResult = "IP..."             
            });

            // The embedded newline stacks two codes in one cell, and the tab characters indent the
            // sub-items of the test name.
            surveyList.Add(new Survey()
            {
                SurveyType = "O\nB",
                SurveyName = "Odstępy izolacyjne powietrzne i powierzchniowe." + "\n" + "\ta) Oględziny - większe niż w Tablicy 1" + "- pomiar fizyczny" + "\n" +
                    "\tb) Próba napięciem udarowym wytrzymywanym (Tablica 10) Uimp",
                SurveyResult = "Pozytywny"
            });

            surveyList.Add(new Survey()
            {
                SurveyType = "O",
                SurveyName = "1. Ochrona przeciwporażeniowa" + "\n" + "\n" +
                    "   a) Ochrona podstawowa poprzez: izolacja podstawowa, osłony ochronne IPxxB" + "\n" +
                    "   b) Ochrona przy uszkodzeniu" + "\n" + "2. integralność obwodu ochronnego",
                SurveyResult = "Pozytywny"
            });

            surveyList.Add(new Survey()
            {
                SurveyType = "O/Z",
                SurveyName = "Wbudowanie elementów wyposażenia – zgodne z instrukcją producenta",
                SurveyResult = "Pozytywny"
            });

            surveyList.Add(new Survey()
            {
                SurveyType = "O/Z",
                SurveyName = "Wewnętrzne obwody elektryczne i połączenia",
                SurveyResult = "Pozytywny"
            });

            surveyList.Add(new Survey()
            {
                SurveyType = "O/Z",
                SurveyName = "Zaciski do przewodów zewnętrznych",
                SurveyResult = "Pozytywny"
            });

            surveyList.Add(new Survey()
            {
                SurveyType = "B",
                SurveyName = "Działanie mechaniczne",
                SurveyResult = "Pozytywny"
            });

            surveyList.Add(new Survey()
            {
                SurveyType = "B",
                SurveyName = "Właściwości dielektryczne" + "\n" + "\ta) obwody główne i obwody pomocnicze " +
                " połączone do obw. gł. (Tablica 8) Ui=…." + "\n" + "\tb) obwody pomocnicze i kontrolne (Tablica 9) Ui=…",
                SurveyResult = "Pozytywny"
            });

            // Same test name as the earlier terminals entry, but with type O instead of O/Z.
            surveyList.Add(new Survey()
            {
                SurveyType = "O",
                SurveyName = "Zaciski do przewodów zewnętrznych",
                SurveyResult = "Pozytywny"
            });


            // Wraps the headers and rows; the grid keeps references to these lists.
            ProductVerificationGrid productVerificationGrid = new ProductVerificationGrid()
            {
                SurveyGridHeaders = surveyTableHeaders,
                SurveyList = surveyList
            };

            // Visibility is set to true for this page, as for the type label.
            ProductVeryfication productVeryficationPage = new ProductVeryfication()
            {
                IsProductVeryficationPageVisible = true,
                CityAndDate = mainInformationPage.Owner.OwnerAddress.ToStringCityOnly() + ", dnia " + mainInformationPage.Details.CreateTimeStamp.ToShortDateString(),
                ProductVerificationHeader = "Protokół weryfikacji wyrobu" + Environment.NewLine + "Nr....",
                ProductVeryficationMainInfo = mainInfo,
                ProductVerificationGridItems = productVerificationGrid,
                GaugeTypeHeader = "NR i TYP MIERNIKA",

                Explanation = "Objaśnienie: O - oględziny, B - badanie ręczne lub za pomocą mechanicznych lub elektrycznych przyrządów, Z - porównanie z dokumentacją " + 
                "\n" + "*Niepotrzebne skreślić",

                StampHeader = "Pieczątka producenta rozdzielnicy",
                SurveyMakerHeader = "Badanie przeprowadził",
                StampPlace = "podpis i pieczątka osoby uprawnionej"
            };


            #endregion

            #region CompabilityDeclaration data

            // Directive titles as plain strings, one list entry per row.
            List<string> directiveList = new List<string>();

            directiveList.Add("2006/95/WE Dyrektywa niskonapięciowa (LVD)");
            directiveList.Add("2004/108/WE Dyrektywa kompatybilności elektromagnetycznej (EMC)");


            // Each NormTitle holds a newline, so the series title and part title print on two
            // lines.
            List<Norm> normsList = new List<Norm>();

            normsList.Add(new Norm()
            {
                NormNumber = "PN-EN 61439-1:2011",
                NormTitle = "Rozdzielnice i sterownice niskonapięciowe – " + "\n" + "Część 1: Postanowienia ogólne"
            });
            normsList.Add(new Norm()
            {
                NormNumber = "PN-EN 61439-2:2011",
                NormTitle = "Rozdzielnice i sterownice niskonapięciowe – " + "\n" + "Część 2: Rozdzielnice i sterownice do rozdziału energii elektrycznej"
            });
            normsList.Add(new Norm()
            {
                NormNumber = "PN-EN 61439-3:2011",
                NormTitle = "Rozdzielnice i sterownice niskonapięciowe – " + "\n" + "Część 3: Rozdzielnice tablicowe przeznaczone do obsługiwania przez osoby postronne (DBO)"
            });


            // Left empty but not null, so the reverse page gets a list with no rows.
            List<Norm> otherNormsList = new List<Norm>();

            // Free-text items listed under the other technical solutions caption.
            List<string> otherTechnicalSolutionsList = new List<string>();
            otherTechnicalSolutionsList.Add("deklaracja zgodności pustej obudowy");
            otherTechnicalSolutionsList.Add("deklaracje zgodności elementów wyposażenia");

            

            // Front and reverse of the declaration in one object; Quantity is the only numeric
            // field, and several values are literal placeholders.
            CompabilityDeclaration compabilityDeclarationPage = new CompabilityDeclaration()
            {
                IsCompabilityDeclarationPageVisible = true,
                
                CompabilityDeclarationHeader = "Deklaracja zgodności UE",
                DocumentNumber = "NR",

                FirstTableHeader = "Niżej podpisany, reprezentujący niżej wymienionego producenta",
                KitManufacturerHeader = "Producent zestawu:",
                KitManufacturer = "Firma Przykładowa SP. z o.o.",
                KitManufacturerAddressHeader = "Adres:",
                KitManufacturerAddress = "Polna 3/3 Warszawa 01-111",

                SecondTableHeader = "niniejszym deklaruje, że wyrób",
                SwitchgearHeader = "Nazwa rodzielnicy",
                Switchgear = "Rozdzielnica",
                QuantityHeader = "Ilość",
                Quantity = 3,

                CatalogNumberHeader = "Numer katalogowy:",
                CatalogNumber = "ZXDSNF-2233455",
                SerianNumberHeader = "Numer fabryczny:",
                SerianNumber = "DX857835634563543456",                
                
                RatedVoltageHeader = "Napięcie znamionowe łaczeniowe Ue:",
                RatedVoltage = "230/400V",

                OperatingFrequencyHeader = "Częstotliwość pracy:",
                OperatingFrequency = "50HZ",

                RatedCurrentHeader = "Prąd znamionowy In:",
                RatedCurrent = "zzzz",

                IngressProtectionHeader = "Stopień ochrony obudowy:",
                IngressProtection = "zzz",

                ProtectionClassHeader = "Klasa ochronności:",
                ProtectionClass = "zzzz",

                InstalationLocationHeader = "Miejsce instalacji",
                InstalationLocation = "zzzz",

                ThirdTableHeader = "jest zgodny z postanowieniami następującej dyrektywy (dyrektyw) WE:",
                DirectiveHeader = "Nr i tytuł dyrektywy(dokumentu)",
                DirectiveList = directiveList,

                FourthTableHeader = "i że zastosowano normy i/lub dokumentacje techniczne wymienione na rewersie deklaracji.",
                ProductionDateHeader = "Produkcja tydzień/rok w którym naniesiono oznaczenie CE:",
                ProductionDate = "01/2010",

                PlaceAndDateIssueHeader = "Miejsce i data wystawienia:",

                PersonSignatureHeader = "Nazwisko, funkcja i podpis reprezentującego producenta:",             

                //reverse of the declaration
                FirstTableHeaderRevers = "Normy i/lub dokumentacje techniczne, lub ich części, zastosowane do wyrobu, którego dotyczy niniejsza deklaracja zgodności:",

                NormsTableHeader = "- normy zharmonizowane:",
                NumberHeader = "Nr:",
                TitleHeader = "Tytuł:",

                NormsList = normsList,

                OtherNormsTableHeader = " - inne normy i/lub dokumentacje techniczne:",

                OtherNormsList = otherNormsList,

                OtherTechnicalSolutionsHeader = "- inne rozwiązania techniczne, szczegóły, które zostały włączone do dokumentacji technicznej lub techniczno-" +
                " konstrukcyjnej:",
                OtherTechnicalSolutionsList = otherTechnicalSolutionsList,

                OtherDocumentsHeader = "Inne dokumenty lub informacje wymagane przez dyrektywę(-y) WE:"
            };


            #endregion

            // Holds one object per page. The footer text is set alongside them, and the generator
            // receives this single object.
            Report report = new Report()
            {
                MainInformation = mainInformationPage,
                ProjectSpecification = projectSpecificationPage,
                CalculationProtocol = calculationProtocol,
                TypeLabelPlate = typeLabelPage,
                ProductVeryfication = productVeryficationPage,
                CompabilityDeclaration = compabilityDeclarationPage,

                AppNameOnFooter = "CAD"
            };

            // Created just before use and only needed for the save call.
            ReportGenerator rg = new ReportGenerator();


 
            // The project data block of the report shows the sample project. The file lands in
            // configData.GetProjectPDFTempFile().
            rg.saveToPDF(report, new ProjectData()
            {
                Name = projektInterstedItem.ProjectDetails.ShortDescription,
                Description = projektInterstedItem.ProjectDetails.Description,
                Comments = comment.Description
            });
        }
    }


    /// <summary>
    /// Plain data holder for the whole report, one property per page plus the footer text.
    /// Serializable lets the runtime serializers that honour it handle the object graph, which also
    /// requires the page types to be serializable. No property is checked for null here.
    /// </summary>
    [Serializable]
    public class Report
    {
        public MainInformation MainInformation { get; set; }
        public ProjectSpecification ProjectSpecification { get; set; }
        public CalculationProtocol CalculationProtocol { get; set; }
        public TypeLabel TypeLabelPlate { get; set; }        
        public ProductVeryfication ProductVeryfication { get; set; }
        public CompabilityDeclaration CompabilityDeclaration { get; set; }

        /// <summary>
        /// Footer text set by Main; the generator decides where it is drawn.
        /// </summary>
        public string AppNameOnFooter { get; set; }
    }
}
