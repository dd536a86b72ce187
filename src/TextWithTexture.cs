/*
 * Lays sprites into a Text by treating each <quad .../> tag as a placeholder whose first character
 * quad marks where a row of child Image objects should sit. Marking vertices dirty re-parses the
 * text, reusing or creating ImageInText entries and their Images in tag order. OnPopulateMesh then
 * blanks the placeholder quad's texture coordinates and records its corners, and a coroutine one
 * frame later sizes and places the images from those corners. All three steps share InTextImages,
 * matched by position, and the sprites come from the required TextSpriteGallery.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextSpriteGallery))]
public class TextWithTexture : Text
{
    // 所有图文混排的信息
    private readonly List<ImageInText> InTextImages = new List<ImageInText>();

    private List<Sprite> spriteGallery;

    // 用于正则匹配的语句<quad name=Image_0 size=40 width=1 offsetX=0 offsetY=0 />
    private static readonly Regex s_Regex = new Regex(
                                              @"<quad name=(.+?) size=(\d*\.?\d+%?) width=(\d*\.?\d+%?) offsetX=(-?\d*\.?\d+%?) offsetY=(-?\d*\.?\d+%?) />",
                                              RegexOptions.Singleline);

    /// <summary>
    /// Looked up from TextSpriteGallery and cached; while the result is null the lookup is retried
    /// on the next access.
    /// </summary>
    private List<Sprite> SpriteGallery
    {
        get
        {
            if (spriteGallery == null)
            {
                var gallery = GetComponent<TextSpriteGallery>();
                if (gallery != null)
                {
                    spriteGallery = gallery.spriteGallery;
                }
            }

            return spriteGallery;
        }
    }

    // 顶点计算
    public override void SetVerticesDirty()
    {
        base.SetVerticesDirty();
        UpdateQuadImage();
    }

    // 设置文本中的每个图片
    protected void UpdateQuadImage()
    {
        // 用于htmlText的替换
        var imageIndex = 0;

        // 去掉没有对应的匹配项
        InTextImages.RemoveAll(image => image.texture.Count == 0);

        foreach (Match match in s_Regex.Matches(text))
        {
            // 匹配字符开始位置
            var startIndex = match.Index;
            // 图片显示位置所在的字符（UIVertex）的顶点下标
            var vertexIndex = (startIndex * 6) + 4;

            // Entries are matched to tags by order, so the n-th tag reuses the n-th entry and its
            // Images.
            if (imageIndex >= InTextImages.Count)
            {
                InTextImages.Add(new ImageInText());
            }

            var spriteName = match.Groups[1].Value;
            // 图片的高度，影响行的高度（为百分比）
            var quadTextureHeight = float.Parse(match.Groups[2].Value.TrimEnd('%'), CultureInfo.InvariantCulture);
            // 图片的个数
            var quadTextureWidth = (int)float.Parse(match.Groups[3].Value.TrimEnd('%'), CultureInfo.InvariantCulture);
            // 图片水平位置偏移
            var offsetX = float.Parse(match.Groups[4].Value.TrimEnd('%'), CultureInfo.InvariantCulture);
            // 图标竖直位置偏移
            var offsetY = float.Parse(match.Groups[5].Value.TrimEnd('%'), CultureInfo.InvariantCulture);
            // A count of zero or less, or a missing sprite below, ends the whole update, so later
            // tags and the final hiding loop do not run.
            if (quadTextureWidth <= 0)
            {
                return;
            }

            var list = InTextImages[imageIndex].texture;

            // Images past the requested count are kept but hidden for reuse.
            for (var i = quadTextureWidth; i < list.Count; i++)
            {
                list[i].enabled = false;
            }

            for (var i = 0; i < quadTextureWidth; i++)
            {
                // spriteID打表
                var sprite = SpriteGallery.Find(currentSprite => currentSprite.name == spriteName);
                if (sprite == null)
                {
                    return;
                }

                // Keeps the sprite's aspect ratio with size as the width: size 40 on a 64x32
                // sprite gives height 20.
                var textureHeight = quadTextureHeight * sprite.rect.height / sprite.rect.width;
                if (i >= list.Count)
                {
                    // 如果有新增的图片则创建一个image对象
                    var imageObj = DefaultControls.CreateImage(default(DefaultControls.Resources));
                    imageObj.layer = gameObject.layer;
                    if (imageObj.transform is RectTransform rt)
                    {
                        rt.SetParent(rectTransform);
                        rt.localPosition = Vector3.zero;
                        rt.localRotation = Quaternion.identity;
                        rt.localScale = Vector3.one;
                    }

                    var image = imageObj.GetComponent<Image>();
                    image.sprite = sprite;
                    image.rectTransform.sizeDelta = new Vector2(quadTextureHeight, textureHeight);

                    list.Add(image);
                }
                else
                {
                    // A slot whose Image was destroyed compares equal to null and is rebuilt in
                    // place.
                    if (list[i] == null)
                    {
                        var imageObj = DefaultControls.CreateImage(default(DefaultControls.Resources));
                        imageObj.layer = gameObject.layer;
                        if (imageObj.transform is RectTransform rt)
                        {
                            rt.SetParent(rectTransform);
                            rt.localPosition = Vector3.zero;
                            rt.localRotation = Quaternion.identity;
                            rt.localScale = Vector3.one;
                        }

                        var image = imageObj.GetComponent<Image>();
                        image.sprite = sprite;
                        image.rectTransform.sizeDelta = new Vector2(quadTextureHeight, textureHeight);

                        list[i] = image;
                    }
                    else if (list[i].sprite == null || list[i].sprite.name != spriteName)
                    {
                        list[i].sprite = sprite;
                    }
                }

                // 原始文本占高度
                InTextImages[imageIndex].originSize = new Vector2(quadTextureHeight, textureHeight);

                list[i].enabled = true;
            }

            // 保存每个字符的位置信息
            InTextImages[imageIndex].vertexIndex = vertexIndex;
            // 每张图片的偏移位置
            InTextImages[imageIndex].originOffset = new Vector2(offsetX, offsetY);
            imageIndex++;
        }

        // 其余的隐藏掉
        for (var i = imageIndex; i < InTextImages.Count; i++)
        {
            for (var j = 0; j < InTextImages[i].texture.Count; j++)
            {
                InTextImages[i].texture[j].enabled = false;
            }
        }
    }

    // 计算每个图片在Label上的位置
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        base.OnPopulateMesh(toFill);

        // 将顶点信息保存在流中
        var verts = new List<UIVertex>();
        toFill.GetUIVertexStream(verts);

        for (var i = 0; i < InTextImages.Count; i++)
        {
            var index = InTextImages[i].vertexIndex;

            // 超出文字个数则跳过
            if (index >= verts.Count)
            {
                continue;
            }

            // 下标0，1，2则是面片下方的横线，即空格的上横线（第一行的顶点位置）
            for (var j = index - 4; j < index - 4 + 6; j++)
            {
                var v = verts[j];
                v.uv0 = Vector2.zero;
                verts[j] = v;
            }

            // 图片的左下角顶点位置，对每一个顶点进行坐标转换，转换到目标位置
            InTextImages[i].startPosition = verts[index].position;
            InTextImages[i].startLeftTopPosition = verts[index + 1].position;
            InTextImages[i].startRightBottomPosition = verts[index - 1].position;
        }

        // 这里恢复了顶点信息，影响下一步的图片调整，这里要主动调用addUIVertexTriangleStream（verts）进行顶点更新
        toFill.Clear();
        toFill.AddUIVertexTriangleStream(verts);

        // 进行图片的位置、大小设置
        StartCoroutine(UpdateTextureTransfrom());
    }

    protected IEnumerator UpdateTextureTransfrom()
    {
        // Waits one frame before reading the recorded corners.
        yield return null;

        for (var i = 0; i < InTextImages.Count; i++)
        {
            // 占了多少字符的距离, shared by the images shown (those past the requested count are hidden)
            var currentWidth = (InTextImages[i].startRightBottomPosition.x - InTextImages[i].startPosition.x) /
                               InTextImages[i].texture.FindAll(image => image.enabled).Count;

            // 缩放比例
            var sizeRate = currentWidth / InTextImages[i].originSize.x;

            // 每张图片之间的偏移
            InTextImages[i].offsetX = 0;

            // 重设图片的位置和大小
            for (var j = 0; j < InTextImages[i].texture.Count; j++)
            {
                InTextImages[i].texture[j].rectTransform.sizeDelta =
                    new Vector2(InTextImages[i].originSize.x * sizeRate, InTextImages[i].originSize.y * sizeRate);
                var rt = InTextImages[i].texture[j].rectTransform;
                var size = rt.sizeDelta;

                // 计算图片的位置
                var posX = InTextImages[i].startPosition.x + InTextImages[i].offsetX + (size.x / 2) +
                           (InTextImages[i].originOffset.x * sizeRate);

                // Vertically centered between the placeholder's bottom-left and top-left corners,
                // then shifted by the scaled offsetY.
                var posY = ((InTextImages[i].startLeftTopPosition.y + InTextImages[i].startPosition.y) / 2) +
                           (InTextImages[i].originOffset.y * sizeRate);

                InTextImages[i].offsetX += size.x;
                rt.anchoredPosition = new Vector2(posX, posY);
            }
        }
    }

    // 记录本文本框中所有插入的图片信息
    public class ImageInText
    {
        public string spriteName;

        // 图片游戏对象
        public List<Image> texture;
        /// <summary>
        /// Running x position of the next image in the row, reset and advanced in
        /// UpdateTextureTransfrom.
        /// </summary>
        public float offsetX;

        // 最原始的文字大小
        public Vector2 originSize;
        public Vector2 originOffset;
        public Vector2 startPosition;
        public Vector2 startLeftTopPosition;
        public Vector2 startRightBottomPosition;

        // 图片所在字符的顶点下标
        public int vertexIndex;

        public ImageInText()
        {
            texture = new List<Image>();
            offsetX = 0;
            vertexIndex = 0;
        }
    }
}
