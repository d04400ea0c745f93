precision mediump float;

uniform sampler2D Texture0;
uniform sampler2D Texture1;
uniform vec4 Parameters[1];
#define ReferenceAlpha Parameters[0].x

varying vec4 vColor;
varying vec2 vTexCoord;
varying vec2 vTexCoord2;

void main()
{
    if (texture2D(Texture1, vTexCoord2).a < ReferenceAlpha)
    {
        discard;
    }

    gl_FragColor = texture2D(Texture0, vTexCoord) * vColor;
}
