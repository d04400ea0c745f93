precision mediump float;

uniform sampler2D Texture0;
uniform sampler2D Texture1;

varying vec4 vColor;
varying vec2 vTexCoord;
varying vec2 vTexCoord2;

void main()
{
    vec4 first = texture2D(Texture0, vTexCoord);
    vec4 second = texture2D(Texture1, vTexCoord2);
    gl_FragColor = vec4(first.rgb + second.rgb, first.a) * vColor;
}
