/*
 * Builds and refreshes the paged grids of the auction screen and fills the detail panel for a
 * selected goods entry. The grids are the player's sellable pets, their own auction listings,
 * bid-center entries, collected entries and JSON purchase results. Each Init method either
 * rebuilds its grid, destroying old cells and cloning a template child at computed positions, or,
 * when its refresh flag is clear, re-shows the first page of existing cells. Every cell carries a
 * UILink holding its Pet, PetItem or Goods, which setGridShow reads to draw the icon, name and
 * prices. The Init methods share the selection fields _curObj/_curPetObj, the page fields and
 * _lab_pageNum, so whichever ran last owns them.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public partial class AuctionUI : UI,NetListener,NetListenerEx,TouchListener
{
    /// <summary>
    /// Lists pets that are in the bag and not placed in any lineup slot, 12 per page in a 4-column
    /// by 3-row grid, and selects the first one. The call always resets the page to 1.
    /// </summary>
    private void InitSalePet()
    {
        _curPetObj = null;
        _curPage = 1;
        _totalPage = 1;

        // A set flag rebuilds every cell from GameData; a clear flag reuses the existing cells, so
        // pet changes only appear after the flag is set again.
        if (_isRefresh_Sale_pet)
        {
            if (_SalePets != null)
            {
                // Each old cell is destroyed before the list is dropped; otherwise the clones
                // would stay under _obj_SaleParent alongside the new ones.
                for (int index = 0; (_SalePets != null && index < _SalePets.Count); index++)
                {
                    Destroy(_SalePets[index]);
                }
                _SalePets = null;
            }
            _SalePets = new List<GameObject>();

            GameObject temp;
            // Stays null until Role.AddPet first receives a pet; the display loop below checks for
            // null, so an empty bag produces no cells.
            List<Pet> pets = null;
            GameObject obj_item = Tools.findObjInChild(_obj_SaleParent, "Item01");
            for (int index = 0; (GameData.mainRole.Pets != null && index < GameData.mainRole.Pets.Count); index++)
            {
                // A pet with a lineup array counts as free only when every entry is zero. A pet
                // with a null array needs only the in-bag check.
                if (GameData.mainRole.Pets[index].GetLineupPos() != null)
                {
                    bool isNone = true;
                    for (int index_pos = 0; index_pos < GameData.mainRole.Pets[index].GetLineupPos().Length; index_pos++)
                    {
                        if (GameData.mainRole.Pets[index].GetLineupPos()[index_pos] != 0)
                        {
                            isNone = false;
                            break;
                        }
                    }
                    if (isNone && GameData.mainRole.Pets[index].Position_Pet == Position_Pet.Position_InBag)
                    {
                        pets = Role.AddPet(pets, GameData.mainRole.Pets[index]);
                    }
                }
                else if (GameData.mainRole.Pets[index].Position_Pet == Position_Pet.Position_InBag)
                {
                    pets = Role.AddPet(pets, GameData.mainRole.Pets[index]);
                }
            }

            for (int index = 0; (pets != null && index < pets.Count); index++)
            {
                if (pets[index] != null)
                {
                    // The position depends only on the slot within its 12-cell page: column
                    // index%12%4 and row index%12/4. Index 13 gives column 1, row 0, so x = -250
                    // and y = 130, the same spot as index 1. Later pages therefore overlap page
                    // one and are told apart only by SetActive.
                    int x = -340 + index % 12 % 4 * 90;
                    int y = 130 - index % 12 / 4 * 115;
                    temp = Tools.Instantiate(obj_item, _obj_SaleParent.transform, Tools.GetVector3(x, y, -1), obj_item.transform.localScale);
                    temp.name = "Pet";
                    // The UILink component is how selection and detail code later find the pet
                    // behind a cell.
                    temp.AddComponent<UILink>().MySprite = pets[index];
                    Pet pet = temp.GetComponent<UILink>().MySprite as Pet;
                    // The icon and the name label are filled only when Tools.isNull reports an
                    // icon path. Otherwise the cell keeps the template's icon and name.
                    if (!Tools.isNull(pet.IconPath))
                    {
                        UITexture tex_icon = Tools.findObjInChild(temp, "Tex-Icon").GetComponent<UITexture>();
                        if (tex_icon)
                        {
                            Texture texture = Tools.Load(pet.IconPath, typeof(Texture)) as Texture;
                            tex_icon.mainTexture = texture;
                            tex_icon.gameObject.SetActive(true);
                        }

                        UILabel lab_name = Tools.findObjInChild(temp, "Lab-name").GetComponent<UILabel>();
                        lab_name.text = pet.Name;
                    }

                    // Only the first page, indices 0 to 11, starts visible.
                    if (index >= 12)
                    {
                        temp.SetActive(false);
                    }
                    else
                    {
                        temp.SetActive(true);
                    }
                    _SalePets.Add(temp);
                }
            }

            if (_SalePets != null && _SalePets.Count > 0)
            {
                // Ceiling division into pages of 12. For example, 25 cells give 25/12 = 2, and the
                // remainder of 1 adds a third page.
                _totalPage = (byte)(_SalePets.Count / 12);
                if (_SalePets.Count % 12 != 0)
                {
                    _totalPage++;
                }
                // The first cell becomes the default selection and its details are shown
                // immediately.
                _curPetObj = _SalePets[0];
                UpdateSalePetInfo(_curPetObj);
            }
            // The template is hidden after cloning so it does not show as an extra cell; each
            // clone's visibility is set explicitly above.
            obj_item.SetActive(false);
            _isRefresh_Sale_pet = false;
        }
        else
        {
            // The reuse path restores the page-one visibility, the selection and the page count
            // without touching GameData.
            if (_SalePets != null && _SalePets.Count > 0)
            {
                for (int index = 0; index < _SalePets.Count; index++)
                {
                    if (index >= 12)
                    {
                        _SalePets[index].SetActive(false);
                    }
                    else
                    {
                        _SalePets[index].SetActive(true);
                    }
                }
                _curPetObj = _SalePets[0];
                UpdateSalePetInfo(_curPetObj);

                _totalPage = (byte)(_SalePets.Count / 12);
                if (_SalePets.Count % 12 != 0)
                {
                    _totalPage++;
                }
            }
        }

        // With at least one cell the grid and the selection highlight are shown; with none, only
        // the empty-list alert is shown.
        if (_SalePets != null && _SalePets.Count > 0)
        {
            _obj_SaleParent.SetActive(true);
            _obj_Ani.SetActive(true);
            _obj_salePetAlert.gameObject.SetActive(false);
        }
        else
        {
            _obj_SaleParent.SetActive(false);
            _obj_Ani.SetActive(false);
            _obj_salePetAlert.gameObject.SetActive(true);
        }

        // With no cells _totalPage keeps its reset value, so the label reads 1/1.
        _lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;
    }


    /// <summary>
    /// Lists the player's own auction entries, pets first and then goods, 6 per page in 2 columns
    /// by 3 rows, and selects the first entry.
    /// </summary>
    private void InitAuctionGoods()
    {
        _curObj = null;
        _curPage = 1;
        _totalPage = 1;

        if (_isRefresh_AuctionGoods)
        {
            if (_AuctionGoods != null)
            {
                for (int index = 0; (_AuctionGoods != null && index < _AuctionGoods.Count); index++)
                {
                    Destroy(_AuctionGoods[index]);
                }
                _AuctionGoods = null;
            }

            _AuctionGoods = new List<GameObject>();

            GameObject temp;
            GameObject obj_item = Tools.findObjInChild(_obj_AuctionParent, "Item");
            for (int index = 0; (GameData.mainRole.AuctionPet != null && index < GameData.mainRole.AuctionPet.Count); index++)
            {
                if(GameData.mainRole.AuctionPet[index]!=null)
                {
                    // Index 7 falls in slot 1 of page two: column 1, row 0, giving x = -85 and y =
                    // 130.
                    int x = -340 + index % 6 % 2 * 255;
                    int y = 130 - index % 6 / 2 * 110;
                    temp = Tools.Instantiate(obj_item, _obj_AuctionParent.transform, Tools.GetVector3(x, y, -1), obj_item.transform.localScale);
                    temp.name = "Item";
                    temp.AddComponent<UILink>().PetItem = GameData.mainRole.AuctionPet[index];

                    setGridShow(temp, index);
                    _AuctionGoods.Add(temp);
                }
            }

            // petCount is the full list count, null entries included, so the goods continue
            // numbering after every pet slot even when some pets were skipped.
            int petCount = 0;
            if (GameData.mainRole.AuctionPet != null)
            {
                petCount += GameData.mainRole.AuctionPet.Count;
            }
            for (int index = 0; (GameData.mainRole.AuctionGoods != null && index < GameData.mainRole.AuctionGoods.Length); index++)
            {
                if (GameData.mainRole.AuctionGoods[index] != null)
                {
                    // Goods share the pets' numbering. With 3 pets, goods index 0 takes slot 3:
                    // column 1, row 1, so x = -85 and y = 20.
                    int x = -340 + ((index + petCount) % 6 % 2 * 255);
                    int y = 130 - (index + petCount) % 6 / 2 * 110;
                    temp = Tools.Instantiate(obj_item, _obj_AuctionParent.transform, Tools.GetVector3(x, y, -1), obj_item.transform.localScale);
                    temp.name = "Item";
                    temp.AddComponent<UILink>().Goods = GameData.mainRole.AuctionGoods[index];

                    setGridShow(temp, index + petCount);
                    _AuctionGoods.Add(temp);
                }
            }
            obj_item.SetActive(false);
            _isRefresh_AuctionGoods = false;

            // The coroutine is started by name and only after a rebuild; the reuse path does not
            // restart it.
            StartCoroutine("DoRefresh");
        }
        else
        {
            // This path dereferences _AuctionGoods, so it requires at least one earlier rebuild to
            // have created the list.
            if (_AuctionGoods.Count > 0)
            {
                for (int index = 0; index < _AuctionGoods.Count; index++)
                {
                    if (index >= 6)
                    {
                        _AuctionGoods[index].SetActive(false);
                    }
                    else
                    {
                        _AuctionGoods[index].SetActive(true);
                    }
                }
            }
        }

        // Pets are checked before goods, so a first cell holding a PetItem is treated as a pet
        // selection.
        if (_AuctionGoods.Count > 0)
        {
            if (_AuctionGoods[0].GetComponent<UILink>().PetItem != null)
            {
                _curPetObj = _AuctionGoods[0];
                _curObj = null;
                PetItem petItem = _curPetObj.GetComponent<UILink>().PetItem;
                // A PetItem without a loaded Pet triggers a detail request with type 1 and its
                // AuctionId; one with a Pet goes straight to the panel update.
                if (petItem.Pet == null)
                {
                    SendPetDetailInfo(petItem.AuctionId, 1);
                }
                else
                {
                    UpdateAuctionPetInfo(_curPetObj);
                }
                // This call runs after either branch, so the pet panel is updated with the
                // PetItem's current data even while a detail request is pending.
                UpdateAuctionPetInfo(_curPetObj);
            }
            else if (_AuctionGoods[0].GetComponent<UILink>().Goods != null)
            {
                _curObj = _AuctionGoods[0];
                _curPetObj = null;

                uIRole01.Show(false);
                Goods goods = _curObj.GetComponent<UILink>().Goods;
                // Common equipment lacking detail info is requested with type 2 by goods Id. Every
                // other goods type fills the panel immediately from what is already loaded.
                if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common && !goods.HaveDetailInfo)
                {
                    SendPetDetailInfo(goods.Id, 2);
                }
                else
                {
                    UpdateAuctionGoodsInfo(_curObj);
                }
            }

            // Same ceiling division with a page size of 6. For example, 7 entries give 1 plus a
            // remainder, so 2 pages.
            _totalPage = (byte)(_AuctionGoods.Count / 6);
            if (_AuctionGoods.Count % 6 != 0)
            {
                _totalPage++;
            }
            _obj_auctionAlert.gameObject.SetActive(false);
            _obj_AuctionParent.SetActive(true);
        }
        else
        {
            // When the list is empty, the alert is shown and the grid, the pet model and the
            // selection highlight are hidden.
            _obj_auctionAlert.gameObject.SetActive(true);
            _obj_AuctionParent.SetActive(false);
            uIRole01.Show(false);
            _obj_Ani.SetActive(false);
        }
        _lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;
    }

    /// <summary>
    /// Builds the bid-center list exactly as the auction list, using the same template and parent
    /// and the same 6-per-page layout, but without starting the refresh coroutine.
    /// </summary>
    private void InitBidCenterGoods()
    {
        _curObj = null;
        _curPage = 1;
        _totalPage = 1;

        if (_isRefresh_BidCenterGoods)
        {
            if (_BidCenterGoods != null)
            {
                for (int index = 0; (_BidCenterGoods != null && index < _BidCenterGoods.Count); index++)
                {
                    Destroy(_BidCenterGoods[index]);
                }
                _BidCenterGoods = null;
            }

            _BidCenterGoods = new List<GameObject>();

            GameObject temp;
            // The template is looked up under the auction parent, so this tab draws into the same
            // container as the auction tab.
            GameObject obj_item = Tools.findObjInChild(_obj_AuctionParent, "Item");
            for (int index = 0; (GameData.mainRole.BidCenterPet != null && index < GameData.mainRole.BidCenterPet.Count); index++)
            {
                if (GameData.mainRole.BidCenterPet[index] != null)
                {
                    int x = -340 + index % 6 % 2 * 255;
                    int y = 130 - index % 6 / 2 * 110;
                    temp = Tools.Instantiate(obj_item, _obj_AuctionParent.transform, Tools.GetVector3(x, y, -1), obj_item.transform.localScale);
                    temp.name = "Item";
                    temp.AddComponent<UILink>().PetItem = GameData.mainRole.BidCenterPet[index];

                    setGridShow(temp, index);

                    _BidCenterGoods.Add(temp);
                }
            }

            // As in the auction tab, null pet entries still advance the goods' layout index.
            int petCount = 0;
            if (GameData.mainRole.BidCenterPet != null)
            {
                petCount += GameData.mainRole.BidCenterPet.Count;
            }
            for (int index = 0; (GameData.mainRole.BidCenterGoods != null && index < GameData.mainRole.BidCenterGoods.Length); index++)
            {
                if (GameData.mainRole.BidCenterGoods[index] != null)
                {
                    int x = -340 + ((index + petCount) % 6 % 2 * 255);
                    int y = 130 - (index + petCount) % 6 / 2 * 110;
                    temp = Tools.Instantiate(obj_item, _obj_AuctionParent.transform, Tools.GetVector3(x, y, -1), obj_item.transform.localScale);
                    temp.name = "Item";
                    temp.AddComponent<UILink>().Goods = GameData.mainRole.BidCenterGoods[index];

                    setGridShow(temp, index + petCount);
                    _BidCenterGoods.Add(temp);
                }
            }
            obj_item.SetActive(false);
            _isRefresh_BidCenterGoods = false;
        }
        else
        {
            if (_BidCenterGoods.Count > 0)
            {
                for (int index = 0; index < _BidCenterGoods.Count; index++)
                {
                    if (index >= 6)
                    {
                        _BidCenterGoods[index].SetActive(false);
                    }
                    else
                    {
                        _BidCenterGoods[index].SetActive(true);
                    }
                }
            }
        }

        // Selection follows the auction tab's rules, except that no unconditional pet panel update
        // follows the detail request.
        if (_BidCenterGoods.Count > 0)
        {
            if (_BidCenterGoods[0].GetComponent<UILink>().PetItem != null)
            {
                _curPetObj = _BidCenterGoods[0];
                _curObj = null;
                PetItem petItem = _curPetObj.GetComponent<UILink>().PetItem;
                if (petItem.Pet == null)
                {
                    SendPetDetailInfo(petItem.AuctionId, 1);
                }
                else
                {
                    UpdateAuctionPetInfo(_curPetObj);
                }
            }
            else if (_BidCenterGoods[0].GetComponent<UILink>().Goods != null)
            {
                _curObj = _BidCenterGoods[0];
                _curPetObj = null;

                uIRole01.Show(false);
                Goods goods = _curObj.GetComponent<UILink>().Goods;
                if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common && !goods.HaveDetailInfo)
                {
                    SendPetDetailInfo(goods.Id, 2);
                }
                else
                {
                    UpdateAuctionGoodsInfo(_curObj);
                }
            }

            _totalPage = (byte)(_BidCenterGoods.Count / 6);
            if (_BidCenterGoods.Count % 6 != 0)
            {
                _totalPage++;
            }
            _obj_bidCenterAlert.gameObject.SetActive(false);
            _obj_AuctionParent.SetActive(true);
        }
        else
        {
            _obj_Ani.SetActive(false);
            _obj_bidCenterAlert.gameObject.SetActive(true);
            _obj_AuctionParent.SetActive(false);
            uIRole01.Show(false);
        }
        _lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;
    }

    /// <summary>
    /// Builds the collection list with the same template, layout and selection rules as the
    /// bid-center tab.
    /// </summary>
    private void InitCollectGoods()
    {
        _curObj = null;
        _curPage = 1;
        _totalPage = 1;

        if (_isRefresh_CollectGoods)
        {
            if (_CollectGoods != null)
            {
                for (int index = 0; (_CollectGoods != null && index < _CollectGoods.Count); index++)
                {
                    Destroy(_CollectGoods[index]);
                }
                _CollectGoods = null;
            }
            _CollectGoods = new List<GameObject>();

            GameObject temp;
            GameObject obj_item = Tools.findObjInChild(_obj_AuctionParent, "Item");
            for (int index = 0; (GameData.mainRole.CollectPet != null && index < GameData.mainRole.CollectPet.Count); index++)
            {
                if (GameData.mainRole.CollectPet[index] != null)
                {
                    int x = -340 + index % 6 % 2 * 255;
                    int y = 130 - index % 6 / 2 * 110;
                    temp = Tools.Instantiate(obj_item, _obj_AuctionParent.transform, Tools.GetVector3(x, y, -1), obj_item.transform.localScale);
                    temp.name = "Item";
                    temp.AddComponent<UILink>().PetItem = GameData.mainRole.CollectPet[index];

                    setGridShow(temp, index);

                    _CollectGoods.Add(temp);
                }
            }

            int petCount = 0;
            if (GameData.mainRole.CollectPet != null)
            {
                // Assigned rather than added, with the same effect: goods start after every
                // CollectPet slot, nulls included.
                petCount = GameData.mainRole.CollectPet.Count;
            }
            for (int index = 0; (GameData.mainRole.CollectGoods != null && index < GameData.mainRole.CollectGoods.Length); index++)
            {
                if (GameData.mainRole.CollectGoods[index] != null)
                {
                    int x = -340 + ((index + petCount) % 6 % 2 * 255);
                    int y = 130 - (index + petCount) % 6 / 2 * 110;
                    temp = Tools.Instantiate(obj_item, _obj_AuctionParent.transform, Tools.GetVector3(x, y, -1), obj_item.transform.localScale);
                    temp.name = "Item";
                    temp.AddComponent<UILink>().Goods = GameData.mainRole.CollectGoods[index];

                    setGridShow(temp, index + petCount);
                    _CollectGoods.Add(temp);
                }
            }

            obj_item.SetActive(false);
            _isRefresh_CollectGoods = false;
        }
        else
        {
            if (_CollectGoods.Count > 0)
            {
                for (int index = 0; index < _CollectGoods.Count; index++)
                {
                    if (index >= 6)
                    {
                        _CollectGoods[index].SetActive(false);
                    }
                    else
                    {
                        _CollectGoods[index].SetActive(true);
                    }
                }
            }
        }

        if (_CollectGoods.Count > 0)
        {
            if (_CollectGoods[0].GetComponent<UILink>().PetItem != null)
            {
                _curPetObj = _CollectGoods[0];
                _curObj = null;
                PetItem petItem = _curPetObj.GetComponent<UILink>().PetItem;
                if (petItem.Pet == null)
                {
                    SendPetDetailInfo(petItem.AuctionId, 1);
                }
                else
                {
                    UpdateAuctionPetInfo(_curPetObj);
                }
            }
            else
            {
                _curObj = _CollectGoods[0];
                _curPetObj = null;

                uIRole01.Show(false);
                Goods goods = _curObj.GetComponent<UILink>().Goods;
                if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common && !goods.HaveDetailInfo)
                {
                    SendPetDetailInfo(goods.Id, 2);
                }
                else
                {
                    UpdateAuctionGoodsInfo(_curObj);
                }
            }

            _totalPage = (byte)(_CollectGoods.Count / 6);
            if (_CollectGoods.Count % 6 != 0)
            {
                _totalPage++;
            }
            _obj_collectAlert.gameObject.SetActive(false);
            _obj_AuctionParent.SetActive(true);
        }
        else
        {
            _obj_Ani.SetActive(false);
            uIRole01.Show(false);
            _obj_collectAlert.gameObject.SetActive(true);
            _obj_AuctionParent.SetActive(false);
        }
        _lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;
    }
    /// <summary>
    /// Builds purchase results from a JSON array, 9 per page in 3 columns by 3 rows. This method
    /// uses buyCurPage and buyTotalPage, which are set elsewhere, and leaves _curPage and
    /// _totalPage untouched.
    /// </summary>
    private void InitBuyGoods(JSONObject json)
    {
        _curObj = null;
        if (_isRefreshBuy)
        {
            if (_BuyGoodsOrPet != null)
            {
                for (int index = 0; (_BuyGoodsOrPet != null && index < _BuyGoodsOrPet.Count); index++)
                {
                    Destroy(_BuyGoodsOrPet[index]);
                }
                _BuyGoodsOrPet = null;
            }
            _BuyGoodsOrPet = new List<GameObject>();

            GameObject temp;
            GameObject obj_item = Tools.findObjInChild(_obj_BuyParent, "Item");

            // One cell is created per JSON entry without a null check. Element 1 of each entry
            // decides its kind: 1 is goods, 2 is a pet listing.
            for (int index = 0; (json != null && index < json.Count); index++)
            {
                // Index 4 falls in column 1, row 1, giving x = -85 and y = 15.
                int x = -340 + index % 9 % 3 * 255;
                int y = 130 - index % 9 / 3 * 115;
                temp = Tools.Instantiate(obj_item, _obj_BuyParent.transform, Tools.GetVector3(x, y, -1), obj_item.transform.localScale);
                temp.name = "Item";
                // An entry tagged with anything other than 1 or 2 gets no UILink. setGridShow then
                // skips it, leaving the clone as cloned, visibility included.
                if ((int)json[index][1] == 1)
                {
                    temp.AddComponent<UILink>().Goods = createGoods(json[index]);
                }
                else if ((int)json[index][1] == 2)
                {
                    temp.AddComponent<UILink>().PetItem = createPetItem(json[index]);
                }

                setGridShow(temp, index);
                _BuyGoodsOrPet.Add(temp);
            }
            obj_item.SetActive(false);
            _isRefreshBuy = false;
        }

        // The first cell is only marked as selected here. No detail request or panel update is
        // made, unlike in the other tabs.
        if (_BuyGoodsOrPet != null && _BuyGoodsOrPet.Count > 0)
        {
            if (_BuyGoodsOrPet[0].GetComponent<UILink>() != null && _BuyGoodsOrPet[0].GetComponent<UILink>().Goods != null)
            {
                _curObj = _BuyGoodsOrPet[0];
                _curPetObj = null;
            }
            else if (_BuyGoodsOrPet[0].GetComponent<UILink>() != null && _BuyGoodsOrPet[0].GetComponent<UILink>().PetItem != null)
            {
                _curPetObj = _BuyGoodsOrPet[0];
                _curObj = null;
            }
            _obj_buyAlert.gameObject.SetActive(false);
        }
        else
        {
            _obj_buyAlert.gameObject.SetActive(true);
        }
        // Only this method checks uIRole01 for null before hiding the model.
        if (uIRole01 != null)
        {
            uIRole01.Show(false);
        }
        _lab_pageNum.text = "页 " + buyCurPage + "/" + buyTotalPage;
    }

    /// <summary>
    /// Fills a cell from its UILink and sets its visibility. price1 is the goods' BuyPrice or the
    /// pet's CurPrice; price2 is RawPrice or FixedPrice. A price of zero or less hides its row.
    /// When the first row is hidden, the second row moves up into its place. Cells without a UILink
    /// are left unchanged.
    /// </summary>
    private void setGridShow(GameObject grid,int index)
    {
        if(grid != null && grid.GetComponent<UILink>() != null)
        {
            int price1 = 0;
            int price2 = 0;
            if (grid.GetComponent<UILink>().Goods != null)
            {
                Goods goods = grid.GetComponent<UILink>().Goods;
                if (goods != null)
                {
                    UITexture tex_icon = Tools.findObjInChild(grid, "Tex-Icon").GetComponent<UITexture>();
                    if (tex_icon)
                    {
                        Texture texture = Tools.Load(goods.GetIcon(), typeof(Texture)) as Texture;
                        tex_icon.mainTexture = texture;
                    }

                    UILabel lab_name = Tools.findObjInChild(grid, "Lab-name").GetComponent<UILabel>();
                    lab_name.text = goods.GoodsName;

                    // The count label is turned on only for stacks above 1; for a single item it
                    // keeps whatever state the template had.
                    if (goods.Count > 1)
                    {
                        GameObject obj_count = Tools.findObjInChild(grid, "Lab-Count");
                        obj_count.SetActive(true);
                        obj_count.GetComponent<UILabel>().text = goods.Count + string.Empty;
                    }
                    price1 = goods.BuyPrice;
                    price2 = goods.RawPrice;
                }
            }
            else if (grid.GetComponent<UILink>().PetItem != null)
            {
                PetItem petItem = grid.GetComponent<UILink>().PetItem;
                if (petItem != null)
                {
                    UITexture tex_icon = Tools.findObjInChild(grid, "Tex-Icon").GetComponent<UITexture>();
                    if (tex_icon)
                    {
                        Texture texture = Tools.Load(Pet.GetPetIcon(petItem.PetNum), typeof(Texture)) as Texture;
                        tex_icon.mainTexture = texture;
                    }

                    UILabel lab_name = Tools.findObjInChild(grid, "Lab-name").GetComponent<UILabel>();
                    // The name is prefixed with the colour string that Goods.GetColorByRareDegree
                    // returns for the pet's QualityNum, which is cast to the rarity enum.
                    lab_name.text = Goods.GetColorByRareDegree((Goods.RareDegree_Type)petItem.QualityNum) + Pet.GetPetNameByNumber(petItem.PetNum);
                    price1 = petItem.CurPrice;
                    price2 = petItem.FixedPrice;
                }
            }
            // end records that the first price row was hidden, so the second row must be moved up.
            bool end = false;
            if (price1 <= 0)
            {
                Tools.findObjInChild(grid, "Lab-cur").SetActive(false);
                Tools.findObjInChild(grid, "Spr-bg01").SetActive(false);
                Tools.findObjInChild(grid, "Spr-icon01").SetActive(false);
                Tools.findObjInChild(grid, "Lab-curPrice").SetActive(false);
                end = true;
            }
            else
            {
                Tools.findObjInChild(grid, "Lab-curPrice").GetComponent<UILabel>().text = price1 + string.Empty;
            }
            if (price2 <= 0)
            {
                Tools.findObjInChild(grid, "Lab-end").SetActive(false);
                Tools.findObjInChild(grid, "Spr-bg02").SetActive(false);
                Tools.findObjInChild(grid, "Spr-icon02").SetActive(false);
                Tools.findObjInChild(grid, "Lab-endPrice").SetActive(false);
            }
            else
            {
                UILabel lab_endPrice = Tools.findObjInChild(grid, "Lab-endPrice").GetComponent<UILabel>();
                lab_endPrice.text = price2 + string.Empty;
                // The offsets of 25 to 27 are added to the current local positions, so each cell
                // must be shifted only once. Every caller here passes a freshly cloned cell.
                if (end)
                {
                    GameObject obj = Tools.findObjInChild(grid, "Lab-end");
                    obj.transform.localPosition = Tools.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 25, obj.transform.localPosition.z);

                    lab_endPrice.transform.localPosition = Tools.GetVector3(lab_endPrice.transform.localPosition.x, lab_endPrice.transform.localPosition.y + 27, lab_endPrice.transform.localPosition.z);

                    obj = Tools.findObjInChild(grid, "Spr-bg02");
                    obj.transform.localPosition = Tools.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 27, obj.transform.localPosition.z);

                    obj = Tools.findObjInChild(grid, "Spr-icon02");
                    obj.transform.localPosition = Tools.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 26, obj.transform.localPosition.z);
                }
            }
            // Page size by screen state: 12 for the sale screen, 6 for the auction screen, and 9
            // for any other state, including the buy list.
            int value = 9;
            if (_state == STATE_AuctionUI._STATE_Sale)
            {
                value = 12;
            }
            else if (_state == STATE_AuctionUI._STATE_Auction)
            {
                value = 6;
            }
            if (index >= value)
            {
                grid.SetActive(false);
            }
            else
            {
                grid.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Shows the pet model at _modelPath on uIRole03, scaled by the pet's UI scale rate. _modelPath
    /// must already point at this pet's model, because the pet argument is used only for the scale.
    /// </summary>
    private void LoadModel(Pet pet)
    {
        GameObject obj_role = uIRole03.SetUIRole(_modelPath, Tools.GetVector3(260, -80, 0), true, 100, 150);
        float _rate = pet.getScaleRate(TYPE_PetScale.Scale_UI);
        obj_role.transform.localScale = Tools.GetVector3(_rate, _rate, _rate);

        uIRole03.SetTouchZone(260, -30, 180, 260);
    }
    /// <summary>
    /// Same as LoadModel but on uIRole01 at a different spot. The model is also moved recursively
    /// onto layer 29 so it renders on that layer's camera.
    /// </summary>
    private void LoadBuyPetModel(Pet pet)
    {
        GameObject obj_role = uIRole01.SetUIRole(_modelPath, Tools.GetVector3(195, 0, 0), true, 100, 150);
        float _rate = pet.getScaleRate(TYPE_PetScale.Scale_UI);
        obj_role.transform.localScale = Tools.GetVector3(_rate, _rate, _rate);
        Tools.setLayerRecursively(obj_role, 29);
        uIRole01.SetTouchZone(195, 50, 200, 260);
    }

    /// <summary>
    /// Shows the role model on uIRole02 at a fixed scale of 110 instead of a per-pet rate, also on
    /// layer 29.
    /// </summary>
    private void LoadRoleModel()
    {
        GameObject obj_role = uIRole02.SetUIRole(_modelPath, Tools.GetVector3(200, -10, 0), true, 100, 150);
        obj_role.transform.localScale = Tools.GetVector3(110, 110, 110);
        Tools.setLayerRecursively(obj_role, 29);
        uIRole02.SetTouchZone(200, 80, 180, 260);
    }

    /// <summary>
    /// Moves the selection highlight onto a cell that carries any linked data, and hides it
    /// otherwise. The highlight's z of -2 differs from the cells' z of -1.
    /// </summary>
    private void UpdateInfo(GameObject obj)
    {
        // A non-null obj is assumed to carry a UILink; a plain GameObject would fail here.
        if (obj != null && (obj.GetComponent<UILink>().Goods != null || obj.GetComponent<UILink>().Pet != null || obj.GetComponent<UILink>().PetItem != null))
        {
            _obj_Ani.SetActive(true);
            _obj_Ani.transform.localPosition = Tools.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -2);
        }
        else
        {
            _obj_Ani.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a selected goods entry in the detail panel. It places the highlight, clears the rows
    /// added last time, sets icon and name, then stacks rows downward. Equipment gets its stat
    /// lines first, then a note heading with the note text, then a source heading with the source
    /// text. Other goods get only the note and source rows, starting from the top.
    /// </summary>
    private void UpdateAuctionGoodsInfo(GameObject obj)
    {
        if (obj != null)
        {
            _obj_Ani.SetActive(true);
            _obj_Ani.transform.localPosition = Tools.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -2);

            Goods goods = obj.GetComponent<UILink>().Goods;
            // Children not named with the OldLab prefix are removed, which includes the "label"
            // rows added below. Unity's Destroy is deferred to the end of the frame, so childCount
            // stays stable while this index loop runs.
            for (int index = 0; index < obj_auction_listViewParent.transform.childCount; index++)
            {
                Transform temp = obj_auction_listViewParent.transform.GetChild(index);
                if (!temp.name.StartsWith("OldLab"))
                {
                    Destroy(temp.gameObject);
                }
            }
            if (goods != null)
            {
                Texture texture = Tools.Load(goods.GetIcon(), typeof(Texture)) as Texture;
                texture_auction_icon.mainTexture = texture;
                label_auction_name.text = goods.GoodsName;

                // eachStrNum is the label height per note line. labelNum is the running downward
                // offset, negated when used as a y position.
                int eachStrNum = 25;
                int labelNum = 13;
                _obj_note.gameObject.SetActive(true);
                _obj_source.gameObject.SetActive(true);
                if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                {
                    Equip_Com equip = (Equip_Com)goods;
                    // The level requirement is shown in red when the player's level is below it.
                    if (GameData.mainRole.Lv >= equip.NeedLv)
                    {
                        label_auction_lv.text = ("[ffff00]等级需求：[-]" + equip.NeedLv + "级");
                    }
                    else
                    {
                        label_auction_lv.text = ("[ffff00]等级需求：[-][ff0000]" + equip.NeedLv + "级");
                    }

                    label_auction_lv.gameObject.SetActive(true);
                    label_auction_profession.text = this.LabelProfession(goods.GetProfessions());
                    label_auction_profession.gameObject.SetActive(true);
                    label_auction_start.gameObject.SetActive(true);
                    // GetEquipLine draws the equipment's stat rows into the list. Its return value
                    // becomes the running offset below which the note heading is placed.
                    labelNum = BagUI.GetEquipLine((Equip)goods, obj_auction_listViewParent, obj_equipInfo, obj_content, -29, -labelNum);

                    _obj_note.localPosition = Tools.GetVector3(88, -labelNum, 0);
                    labelNum += 20;
                    GameObject obj_label = null;

                    obj_label = NGUITools.AddChild(obj_auction_listViewParent, obj_content);
                    obj_label.transform.localPosition = Tools.GetVector3(-29, -labelNum, 0);
                    obj_label.name = "label";
                    UILabel lab_content = Tools.findObjInChild(obj_label, "Lab-content").GetComponent<UILabel>();
                    obj_label.SetActive(true);
                    int conteNum = 0;
                    // A null Note leaves conteNum at 0, giving the note label zero height and
                    // placing the source heading 20 units below the note row.
                    if (goods.Note != null)
                    {
                        lab_content.text = goods.Note;

                        // Line count is the text width divided by 300, at least 1. In this branch
                        // an extra line is added when the character count times 25 exceeds 300
                        // without dividing evenly. For example, 20 characters give 500, with a
                        // remainder of 200, so one more line.
                        int strNum = (int)BagUI.GetStrWidth(goods.Note);
                        conteNum += (strNum / 300 > 0 ? strNum / 300 : 1);
                        if (goods.Note.Length * eachStrNum > 300 && goods.Note.Length * eachStrNum % 300 != 0)
                        {
                            conteNum++;
                        }
                    }
                    lab_content.height = conteNum * eachStrNum;
                    // The scroll bar is reset to the top only in the equipment branch.
                    _auction_scrollBar.value = 0;
                    _auction_scrollBar.barSize = 0;

                    // Rows advance by 20 per note line, while the note label itself is sized at 25
                    // per line.
                    labelNum += conteNum * 20;
                    _obj_source.localPosition = Tools.GetVector3(88, -labelNum, 0);
                    labelNum += 20;
                    obj_label = NGUITools.AddChild(obj_auction_listViewParent, obj_content);
                    obj_label.transform.localPosition = Tools.GetVector3(-29, -labelNum, 0);
                    obj_label.name = "label";
                    UILabel lab_content1 = Tools.findObjInChild(obj_label, "Lab-content").GetComponent<UILabel>();
                    obj_label.SetActive(true);
                    lab_content1.text = goods.GetSource(1);
                }
                else
                {
                    // Non-equipment starts the stack at the top and hides the level, profession
                    // and start labels that the equipment branch shows.
                    labelNum = 0;
                    _obj_note.localPosition = Tools.GetVector3(88, -labelNum, 0);
                    labelNum += 20;
                    GameObject obj_label = null;

                    obj_label = NGUITools.AddChild(obj_auction_listViewParent, obj_content);
                    obj_label.transform.localPosition = Tools.GetVector3(-29, -labelNum, 0);
                    obj_label.name = "label";
                    UILabel lab_content = Tools.findObjInChild(obj_label, "Lab-content").GetComponent<UILabel>();
                    obj_label.SetActive(true);
                    int conteNum = 0;
                    if (goods.Note != null)
                    {
                        lab_content.text = goods.Note;

                        int strNum = (int)BagUI.GetStrWidth(goods.Note);
                        // Here the width itself decides the extra line. For example, a width of
                        // 650 gives 2, and the remainder of 50 adds a third line, so the label is
                        // 75 high. A width of 200 gives 1 line.
                        conteNum += (strNum / 300 > 0 ? strNum / 300 : 1);
                        if (strNum > 300 && strNum % 300 != 0)
                        {
                            conteNum++;
                        }
                    }
                    lab_content.height = conteNum * eachStrNum;

                    labelNum += conteNum * 20;
                    _obj_source.localPosition = Tools.GetVector3(88, -labelNum, 0);
                    labelNum += 20;
                    obj_label = NGUITools.AddChild(obj_auction_listViewParent, obj_content);
                    obj_label.transform.localPosition = Tools.GetVector3(-29, -labelNum, 0);
                    obj_label.name = "label";
                    UILabel lab_content1 = Tools.findObjInChild(obj_label, "Lab-content").GetComponent<UILabel>();
                    obj_label.SetActive(true);
                    lab_content1.text = goods.GetSource(1);

                    label_auction_lv.gameObject.SetActive(false);
                    label_auction_profession.gameObject.SetActive(false);
                    label_auction_start.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // With no object, only the highlight is hidden; the panel keeps its previous contents.
            _obj_Ani.SetActive(false);
        }
    }

}
