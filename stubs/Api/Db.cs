// Part of the stand-in for the site's backend API: its in-memory data, seeded at start.
using BLL.Requests;
using BLL.Responses;

namespace Api {
    public class Db {
        public List<CityResponse> Cities = new();
        public List<DistrictResponse> Districts = new();
        public List<WardResponse> Wards = new();
        public List<CategoryConsumpTypeResponse> Categories = new();
        public List<ConsumpTypeResponse> ConsumpTypes = new();
        public List<StoreResponse> Stores = new();
        public List<BranchStoreResponse> Branches = new();
        public List<CollectionResponse> Collections = new();
        public List<Account> Accounts = new();
        public Dictionary<string, string> Sessions = new();
        public List<CartResponse> Carts = new();
        public Dictionary<string, string> Payments = new();

        /// <summary>
        /// Three cities, the first the default, each with three districts of two wards, a food and a
        /// drink category of two consumption types, stores of each type with three products, and two
        /// collections a category. In Hồ Chí Minh the first 14 stores make one branch.
        /// </summary>
        public Db() {
            string[][] cities = {
                new[] { "hcm", "Hồ Chí Minh", "Quận 1", "Quận 3", "Bình Thạnh" },
                new[] { "hn", "Hà Nội", "Hoàn Kiếm", "Ba Đình", "Cầu Giấy" },
                new[] { "dn", "Đà Nẵng", "Hải Châu", "Sơn Trà", "Thanh Khê" }
            };
            string[][] types = {
                new[] { "Cơm", "Cơm Tấm Phúc", "Cơm tấm sườn:45000", "Cơm gà:40000", "Canh chua:15000" },
                new[] { "Bún - Phở", "Phở Hà", "Phở bò:50000", "Bún chả:45000", "Quẩy:5000" },
                new[] { "Trà sữa", "Trà Sữa Mây", "Trà sữa trân châu:30000", "Trà đào:25000", "Thạch:500" },
                new[] { "Cà phê", "Cà Phê Gió", "Cà phê sữa đá:25000", "Bạc xỉu:29000", "Bánh mì:20000" }
            };
            foreach (var city in cities) {
                var idCity = city[0];
                Cities.Add(new CityResponse { Id = idCity, NameCity = city[1] });
                for (int d = 1; d <= 3; d++) {
                    Districts.Add(new DistrictResponse { Id = idCity + "-d" + d, NameDistrict = city[d + 1], IdCity = idCity });
                    for (int w = 1; w <= 2; w++) {
                        Wards.Add(new WardResponse { Id = idCity + "-d" + d + "-w" + w, NameWard = "Phường " + w, IdDistrict = idCity + "-d" + d });
                    }
                }
                var food = new CategoryConsumpTypeResponse { Id = idCity + "-food", Name = "Đồ ăn", IdCity = idCity };
                var drink = new CategoryConsumpTypeResponse { Id = idCity + "-drink", Name = "Đồ uống", IdCity = idCity };
                Categories.AddRange(new[] { food, drink });
                for (int t = 0; t < 4; t++) {
                    ConsumpTypes.Add(new ConsumpTypeResponse { Id = idCity + "-t" + t, Name = types[t][0], IdCategoryConsumpType = t < 2 ? food.Id : drink.Id });
                }
                int count = idCity == "hcm" ? 30 : 8;
                for (int i = 0; i < count; i++) {
                    int t = idCity == "hcm" && i < 14 ? 0 : i % 4;
                    var store = new StoreResponse {
                        Id = idCity + "-s" + i,
                        Name = types[t][1] + " " + (i + 1),
                        Address = (i + 1) + " đường số " + (i % 5 + 1) + ", " + city[i % 3 + 2],
                        IdCity = idCity,
                        IdDistrict = idCity + "-d" + (i % 3 + 1),
                        IdConsumpType = idCity + "-t" + t,
                        IdBranch = idCity == "hcm" && i < 14 ? "hcm-b1" : null,
                        Deal = i % 5 == 0 ? "Giảm 20% cho đơn từ 100.000 ₫" : null
                    };
                    for (int p = 2; p < 5; p++) {
                        var product = types[t][p].Split(':');
                        store.Products.Add(new ProductResponse { Id = store.Id + "-p" + p, Name = product[0], Price = double.Parse(product[1]) });
                    }
                    Stores.Add(store);
                }
                foreach (var category in new[] { food, drink }) {
                    var stores = Stores.Where(s => s.IdCity == idCity && CategoryOf(s) == category.Id).ToList();
                    AddCollection(category.Id + "-c1", "Quán ngon: " + category.Name, category.Id, stores.Take(10).ToList());
                    AddCollection(category.Id + "-c2", "Ưu đãi: " + category.Name, category.Id, stores.Where(s => s.Deal != null).ToList());
                }
            }
            Branches.Add(new BranchStoreResponse { Id = "hcm-b1", Name = "Chuỗi Cơm Tấm Phúc" });
        }

        private void AddCollection(string id, string name, string idCategory, List<StoreResponse> stores) {
            Collections.Add(new CollectionResponse { Id = id, Name = name, IdCategoryConsumpType = idCategory, Stores = stores, NumStoresOfCollection = stores.Count });
        }

        public string CategoryOf(StoreResponse store) {
            return ConsumpTypes.First(t => t.Id == store.IdConsumpType).IdCategoryConsumpType;
        }
    }
}
